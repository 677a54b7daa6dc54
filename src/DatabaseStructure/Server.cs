/*
 * Reads a server's database structure on demand. A Server copies the static connection string and
 * provider type when it is built, its DatabaseCollection gives each added database that server,
 * and a database's Tables property calls ReadTables once. ReadTables uses one connection in two
 * phases: first it lists the table names, then it reads each table's columns from a schema-only
 * query.
 */
using System.Collections.Generic;
using System.Data;
using MyCodeWeaver.GenericDataAccess;

namespace MyCodeWeaver.DatabaseStructure
{
    /// <summary>
    /// A database server. The constructor takes the static ConnectionString and ProviderType, so
    /// they must be set before it is constructed.
    /// </summary>
    public class Server
    {
        string connectionString;
        DataProviderType providerType;

        public Server()
        {
            // These are copied here, so changing the static settings later affects only servers
            // built afterwards.
            this.connectionString = Server.ConnectionString;
            this.providerType = Server.ProviderType;
            this.Databases = new DatabaseCollection(this);
        }

        public static string ConnectionString { get; set; }

        public static DataProviderType ProviderType { get; set; }

        public DatabaseCollection Databases { get; }

        /// <summary>
        /// Reads the base tables of the named database, in name order, each with its columns.
        /// </summary>
        internal List<Table> ReadTables(string databaseName)
        {
            DataAccessProviderFactory factory = new DataAccessProviderFactory(this.providerType);
            // MySQL and MariaDB list a database as a schema, SQL Server and PostgreSQL as a catalog.
            string databaseColumn = this.providerType == DataProviderType.MySql ? "table_schema" : "table_catalog";
            List<Table> tables = new List<Table>();

            using(IDbConnection connection = factory.CreateConnection(this.connectionString))
            {
                connection.Open();
                using(IDbCommand command = connection.CreateCommand())
                {
                    // Only databaseColumn, one of two fixed names, is joined into the SQL; the
                    // database name goes in as a parameter. The schema filter drops PostgreSQL's
                    // system tables.
                    command.CommandText = "SELECT table_name FROM information_schema.tables WHERE table_type = 'BASE TABLE' AND "
                        + databaseColumn + " = @database AND table_schema NOT IN ('pg_catalog', 'information_schema') ORDER BY table_name";
                    IDbDataParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@database";
                    parameter.Value = databaseName;
                    command.Parameters.Add(parameter);

                    // This reader is disposed before the column queries run on the same
                    // connection, since these providers allow only one open reader per connection
                    // by default.
                    using(IDataReader reader = command.ExecuteReader())
                    {
                        while(reader.Read())
                        {
                            tables.Add(new Table(reader.GetString(0)));
                        }
                    }
                }

                foreach(Table table in tables)
                {
                    using(IDbCommand command = connection.CreateCommand())
                    {
                        // Quoting keeps names with spaces or reserved words valid; for example,
                        // orders becomes [orders] on SQL Server.
                        command.CommandText = "SELECT * FROM " + factory.QuoteIdentifier(table.Name);
                        // SchemaOnly returns the result's column names and types without reading
                        // any rows.
                        using(IDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                        {
                            for(int i = 0; i < reader.FieldCount; i++)
                            {
                                // Columns keep the order in which the query returns them.
                                table.Columns.Add(new Column(reader.GetName(i), reader.GetFieldType(i)));
                            }
                        }
                    }
                }
            }

            return tables;
        }
    }
}
