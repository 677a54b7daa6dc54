using System;
using System.Collections.Generic;
using System.IO;
using MyCodeWeaver.DatabaseStructure;

namespace MyCodeWeaver.Generator
{
    /// <summary>
    /// Writes every template under the input folder to the same relative path under the output
    /// folder, with one table's values filled in its path and text.
    /// </summary>
    public class FileGenerator
    {
        public void Generate(Table table, string inputFolder, string outputFolder, bool advancedAlign)
        {
            int typeWidth = 0;
            foreach(Column column in table.Columns)
            {
                typeWidth = Math.Max(typeWidth, column.Type.Name.Length);
            }

            foreach(string template in Directory.GetFiles(inputFolder, "*", SearchOption.AllDirectories))
            {
                string outputPath = Path.Combine(outputFolder, this.Fill(Path.GetRelativePath(inputFolder, template), table));
                Directory.CreateDirectory(Path.GetDirectoryName(outputPath));

                // Split on '\n' alone, each line keeps its '\r', so the template's line ends stay.
                List<string> lines = new List<string>();
                foreach(string line in File.ReadAllText(template).Split('\n'))
                {
                    string filled = this.Fill(line, table);
                    if(filled.Contains("[COLUMN.NAME]") || filled.Contains("[COLUMN.TYPE]"))
                    {
                        foreach(Column column in table.Columns)
                        {
                            string type = advancedAlign ? column.Type.Name.PadRight(typeWidth) : column.Type.Name;
                            lines.Add(filled.Replace("[COLUMN.NAME]", column.Name).Replace("[COLUMN.TYPE]", type));
                        }
                    }
                    else
                    {
                        lines.Add(filled);
                    }
                }

                File.WriteAllText(outputPath, string.Join("\n", lines));
            }
        }

        /// <summary>
        /// Fills the tokens that do not depend on a column.
        /// </summary>
        protected virtual string Fill(string text, Table table)
        {
            return text.Replace("[TABLE.NAME]", table.Name);
        }
    }
}
