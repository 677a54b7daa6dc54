using System.Collections.Generic;

namespace MyCodeWeaver.DatabaseStructure
{
    public class Database
    {
        List<Table> tables;

        public string Name { get; set; }

        internal Server Server { get; set; }

        /// <summary>
        /// The base tables of this database, read through its server the first time they are asked for.
        /// </summary>
        public List<Table> Tables
        {
            get
            {
                if(this.tables == null)
                {
                    this.tables = this.Server.ReadTables(this.Name);
                }

                return this.tables;
            }
        }
    }
}
