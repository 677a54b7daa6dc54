/*
 * Any value other than MySql or PostgresSql gets the SQL Server factory.
 */
namespace MyCodeWeaver.GenericDataAccess
{
    public enum DataProviderType
    {
        SqlServer,
        MySql,
        PostgresSql
    }
}
