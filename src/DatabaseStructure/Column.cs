namespace MyCodeWeaver.DatabaseStructure
{
    /// <summary>
    /// A column, with the .NET type that the provider maps it to.
    /// </summary>
    public class Column
    {
        public Column(string name, System.Type type)
        {
            this.Name = name;
            this.Type = type;
        }

        public string Name { get; }

        public System.Type Type { get; }
    }
}
