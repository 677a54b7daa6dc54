using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using MySqlConnector;
using Npgsql;

namespace MyCodeWeaver.GenericDataAccess
{
    /// <summary>
    /// Hands out the ADO.NET objects of one provider, through that provider's own DbProviderFactory.
    /// </summary>
    public class DataAccessProviderFactory
    {
        DbProviderFactory factory;

        public DataAccessProviderFactory(DataProviderType providerType)
        {
            switch(providerType)
            {
                case DataProviderType.MySql:
                    this.factory = MySqlConnectorFactory.Instance;
                    break;

                case DataProviderType.PostgresSql:
                    this.factory = NpgsqlFactory.Instance;
                    break;

                default:
                    this.factory = SqlClientFactory.Instance;
                    break;
            }
        }

        /// <summary>
        /// A connection of this provider, not yet opened.
        /// </summary>
        public IDbConnection CreateConnection(string connectionString)
        {
            DbConnection connection = this.factory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        /// <summary>
        /// The name quoted the provider's way, for use as a table name in SQL.
        /// </summary>
        public string QuoteIdentifier(string name)
        {
            return this.factory.CreateCommandBuilder().QuoteIdentifier(name);
        }
    }
}
