/*
 * Checks the console program end to end: each test calls Main with command-line arguments, then
 * inspects the printed text and the files written. xUnit builds a new instance for each test, so
 * every test gets fresh temporary input and output folders, with kept.txt placed in the output to
 * show whether a run cleared it. Run swaps the process-wide console streams, which is why test
 * parallelization is turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using MyCodeWeaver.MyCodeWeaverConsole;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyCodeWeaver.Tests
{
    /// <summary>
    /// Runs the program as a user does, through MainConsole.Main, on the sample databases that
    /// tests/run.sh makes.
    /// </summary>
    public class MainConsoleTests
    {
        const string MariaDb = "Server=localhost;Database=weaver;User ID=weaver;Password=weaver";
        const string Postgres = "Host=localhost;Database=weaver;Username=weaver;Password=weaver";

        string input = Directory.CreateTempSubdirectory().FullName;
        string output = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// This marker must survive every run that fails or stops before generating.
        /// </summary>
        string kept;
        StringWriter error = new StringWriter();

        public MainConsoleTests()
        {
            this.kept = Path.Combine(this.output, "kept.txt");
            File.WriteAllText(this.kept, "kept");
        }

        /// <summary>
        /// Each call gets a fresh stdout capture, while stderr collects across the instance's runs;
        /// the empty stdin makes any console read return at once instead of waiting.
        /// </summary>
        string Run(params string[] args)
        {
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            Console.SetError(this.error);
            Console.SetIn(new StringReader(string.Empty));
            MainConsole.Main(args);
            return printed.ToString();
        }

        /// <summary>
        /// The path may hold tokens such as [TABLE.NAME]; its folders are created first.
        /// </summary>
        void Template(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(this.input, path)));
            File.WriteAllText(Path.Combine(this.input, path), text);
        }

        [Fact]
        public void MissingInputFolderIsReportedAndOutputKept()
        {
            // The run must stop on the bad folder before the output folder is cleared.
            this.Run("-i", Path.Combine(this.input, "missing"), "-o", this.output, "-c", MariaDb, "-db", "MySQL");

            Assert.Contains("Invalid input folder path.", this.error.ToString());
            Assert.True(File.Exists(this.kept));
        }

        [Fact]
        public void SqlServerConnectionErrorIsPrinted()
        {
            // Port 1 with a two-second timeout makes the connection fail quickly, and SqlClient's
            // error text names SQL Server.
            string printed = this.Run("-i", this.input, "-o", this.output,
                "-c", "Server=tcp:localhost,1;Connect Timeout=2;Encrypt=false", "-db", "SQLServer");

            Assert.Contains("SQL Server", printed);
            Assert.DoesNotContain("Connection Successful...", printed);
            Assert.True(File.Exists(this.kept));
            // Without -db the provider is SQL Server, which rejects a PostgreSQL keyword.
            Assert.Contains("Keyword not supported: 'host'.", this.Run("-i", this.input, "-o", this.output, "-c", Postgres));
        }

        [Fact]
        public void NoArgumentsPrintsUsageAndReturns()
        {
            Assert.StartsWith("Usage:", this.Run());
        }

        /// <summary>
        /// -x is unknown, -v lacks its value, and "2" is not a valid System.Version, which needs at
        /// least a major and a minor part.
        /// </summary>
        [Theory]
        [InlineData("-x")]
        [InlineData("-v")]
        [InlineData("-v", "2")]
        public void UnknownOrIncompleteOptionPrintsUsageAndGeneratesNothing(params string[] last)
        {
            string printed = this.Run(new[] { "-i", this.input, "-o", this.output, "-c", MariaDb, "-db", "MySQL" }.Concat(last).ToArray());

            Assert.Contains("Usage:", printed);
            Assert.DoesNotContain("Connection Successful...", printed);
            Assert.True(File.Exists(this.kept));
        }

        [Fact]
        public void PlainGenerationOnMariaDbCleansOutputAndAlignsColumns()
        {
            // This stale nested folder must be removed by generation, along with the marker.
            Directory.CreateDirectory(Path.Combine(this.output, "old", "older"));
            File.WriteAllText(Path.Combine(this.output, "old", "older", "left.txt"), "left");
            // The token in both the folder and the file name gives each table its own folder.
            this.Template(Path.Combine("[TABLE.NAME]", "[TABLE.NAME].cs"),
                "[Serializable]\nclass [TABLE.NAME]\n{\n    [COLUMN.TYPE] [COLUMN.NAME];\n}\n");

            string printed = this.Run("-i", this.input, "-o", this.output, "-c", MariaDb, "-db", "MySQL", "-aa");

            Assert.Contains("Code Generation executed successfully", printed);
            // Only the two table folders remain; sorting makes the check independent of file
            // system order.
            Assert.Equal(new[] { "customers", "orders" }, Directory.GetFileSystemEntries(this.output).Select(Path.GetFileName).Order());
            // With -aa every type is padded to the longest, DateTime at 8 characters, so Int32
            // gets 3 spaces plus the template's one. The template's final newline also survives.
            Assert.Equal("[Serializable]\nclass customers\n{\n    Int32    id;\n    String   name;\n"
                + "    DateTime joined;\n    Decimal  balance;\n}\n",
                File.ReadAllText(Path.Combine(this.output, "customers", "customers.cs")));
            Assert.Equal("[Serializable]\nclass orders\n{\n    Int32    id;\n    Int32    customer_id;\n    String   item;\n"
                + "    DateTime ordered;\n    Decimal  price;\n}\n",
                File.ReadAllText(Path.Combine(this.output, "orders", "orders.cs")));
        }

        [Fact]
        public void CslaGenerationOnPostgresSharesGuidsAndVersion()
        {
            // Both tables write to Library, each to its own file.
            this.Template(Path.Combine("Library", "[TABLE.NAME].txt"), "[VERSION] [SOLUTION.GUID]\n[COLUMN.TYPE] [COLUMN.NAME]");

            string printed = this.Run("-i", this.input, "-o", this.output, "-c", Postgres, "-db", "PostgresSql",
                "-f", "csla", "-v", "2.1.0.0");

            Assert.Contains("Code Generation executed successfully", printed);
            string[] customers = File.ReadAllLines(Path.Combine(this.output, "Library", "customers.txt"));
            string[] orders = File.ReadAllLines(Path.Combine(this.output, "Library", "orders.txt"));
            // Npgsql maps a date column to DateOnly, MySqlConnector to DateTime.
            Assert.Matches("^2\\.1\\.0\\.0 [0-9A-F]{8}-[0-9A-F-]{27}$", customers[0]);
            // Equal first lines show that the GUID is chosen once per run, not once per table.
            Assert.Equal(customers[0], orders[0]);
            // Without -aa, each type is followed by a single space.
            Assert.Equal(new[] { "Int32 id", "String name", "DateOnly joined", "Decimal balance" }, customers.Skip(1));
            Assert.Equal(new[] { "Int32 id", "Int32 customer_id", "String item", "DateOnly ordered", "Decimal price" }, orders.Skip(1));
        }
    }
}
