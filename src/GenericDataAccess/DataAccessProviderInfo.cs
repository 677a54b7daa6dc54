/*
 * Holds the provider type given at construction, which cannot change afterwards.
 */
namespace MyCodeWeaver.GenericDataAccess
{
    public class DataAccessProviderInfo
    {
        public DataAccessProviderInfo(DataProviderType providerType)
        {
            this.ProviderType = providerType;
        }

        public DataProviderType ProviderType { get; }
    }
}
