using System.Collections.Generic;
using MyCodeWeaver.DatabaseStructure;

namespace MyCodeWeaver.Generator
{
    /// <summary>
    /// A FileGenerator that also fills [KEY] for each entry of CustomValue, and [VERSION].
    /// </summary>
    public class FileGeneratorCSLA : FileGenerator
    {
        System.Version codeVersion;

        /// <summary>
        /// Without a version (no -v), [VERSION] is 1.0.0.0.
        /// </summary>
        public FileGeneratorCSLA(System.Version codeVersion)
        {
            this.codeVersion = codeVersion ?? new System.Version(1, 0, 0, 0);
            this.CustomValue = new Dictionary<string, string>();
        }

        public Dictionary<string, string> CustomValue { get; }

        protected override string Fill(string text, Table table)
        {
            foreach(KeyValuePair<string, string> entry in this.CustomValue)
            {
                text = text.Replace("[" + entry.Key + "]", entry.Value);
            }

            return base.Fill(text, table).Replace("[VERSION]", this.codeVersion.ToString());
        }
    }
}
