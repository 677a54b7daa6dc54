using System.Collections.ObjectModel;

namespace MyCodeWeaver.DatabaseStructure
{
    /// <summary>
    /// The databases of a server; Add hands each database that server.
    /// </summary>
    public class DatabaseCollection : Collection<Database>
    {
        Server server;

        public DatabaseCollection(Server server)
        {
            this.server = server;
        }

        protected override void InsertItem(int index, Database item)
        {
            item.Server = this.server;
            base.InsertItem(index, item);
        }
    }
}
