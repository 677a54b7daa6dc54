/*
 * Holds a table's name and its columns, which Server.ReadTables fills in result order after
 * construction.
 */
using System.Collections.Generic;

namespace MyCodeWeaver.DatabaseStructure
{
    public class Table
    {
        public Table(string name)
        {
            this.Name = name;
            this.Columns = new List<Column>();
        }

        public string Name { get; }

        public List<Column> Columns { get; }
    }
}
