using System;
using MyCodeWeaver.Generator;
using MyCodeWeaver.DatabaseStructure;
using MyCodeWeaver.GenericDataAccess;
using System.Data;

namespace MyCodeWeaver.MyCodeWeaverConsole
{
    public class MainConsole
    {
        string inputFolder = string.Empty, outputFolder = string.Empty,
                connectionString = string.Empty, providerType = string.Empty, frameworkType = string.Empty;

        DataAccessProviderInfo providerInfo = new DataAccessProviderInfo(DataProviderType.SqlServer);
        bool errors = false;
        System.Version codeVersion;
        bool advancedAlign;
        
        public MainConsole()
        {
        }

        public static void Main(string[] args)
        {
            // With no arguments the usage text is printed and the program stops.
            if(args.Length == 0)
            {
                PrintUsage();
                return;
            }

            MainConsole console = new MainConsole();
            console.Run(args);
        }

        void Run(string[] args)
        {
            // An option given last with no value, or a -v value that is no version, throws while
            // the arguments are read; it prints usage and sets the error flag.
            try
            {
                this.GetInputValues(args);
            }
            catch(Exception)
            {
                MainConsole.PrintUsage();
                this.errors = true;
            }

            if(!this.errors)
            {
                // On failure the console waits for Enter so the message stays visible; after
                // success it exits without waiting.
                if(this.GenerateCode() == false)
                {
                    Console.ReadLine();
                }
            }
            else
            {
                Console.ReadLine();
            }
        }

        void GetInputValues(string[] args)
        {
            // Each option reads its value from the next argument, so an option given last with no
            // value throws IndexOutOfRangeException, which Run reports. The value's index is not
            // skipped, but values without a leading dash are ignored by the check below.
            for(int i = 0; i < args.Length; i++)
            {
                String option = args[i];
                
                if(option.StartsWith("-"))
                {
                    switch(option)
                    {
                        case "-i":
                        case "-input":
                            this.inputFolder = this.GetFolderPath(args[i + 1], "Invalid input folder path.");
                            break;

                        case "-o":
                        case "-output":
                            this.outputFolder = this.GetFolderPath(args[i + 1], "Invalid output folder path");
                            break;

                        case "-c":
                        case "-connectionstring":
                            this.connectionString = args[i + 1].Trim();
                            break;

                        case "-db":
                        case "-database":
                            this.providerType = args[i + 1].Trim();
                            this.ProcessDatabaseType();
                            break;

                        case "-v":
                        case "-version":
                            this.codeVersion = new System.Version(args[i + 1]);
                            break;

                        case "-f":
                        case "-framework":
                            this.frameworkType = args[i + 1].Trim();
                            break;

                        case "-aa":
                        case "-advancedalign":
                            this.advancedAlign = true;
                            break;

                        // An unknown option prints usage and stops parsing, and the options after
                        // it are never read. The error flag is set, so nothing is generated.
                        default:
                            MainConsole.PrintUsage();
                            this.errors = true;
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// An unrecognised provider name falls back to SQL Server. If -db is never given,
        /// providerInfo keeps its SQL Server default.
        /// </summary>
        void ProcessDatabaseType()
        {
            switch(this.providerType)
            {
                case "SQLServer":
                    this.providerInfo = new DataAccessProviderInfo(DataProviderType.SqlServer);
                    break;

                case "MySQL":
                    this.providerInfo = new DataAccessProviderInfo(DataProviderType.MySql);
                    break;

                case "PostgresSql":
                    this.providerInfo = new DataAccessProviderInfo(DataProviderType.PostgresSql);
                    break;

                default:
                    this.providerInfo = new DataAccessProviderInfo(DataProviderType.SqlServer);
                    break;
            }
        }

        /// <summary>
        /// A folder that does not exist prints the message, sets the error flag so generation is
        /// skipped, and returns an empty path.
        /// </summary>
        string GetFolderPath(string arg, string message)
        {
            if (System.IO.Directory.Exists(arg.Trim()))
            {
                return arg.Trim();
            }
            else
            {
                Console.Error.WriteLine(message);
                this.errors = true;
                return string.Empty;
            }
        }

        static void PrintUsage()
        {
            Console.WriteLine("Usage:");
            Console.WriteLine("MyCodeWeaverConsole ");
            Console.WriteLine("\t\t-i <Input Folder>\t\t\t");
            Console.WriteLine("\t\t-o <Output Folder>\t\t\t");
            Console.WriteLine("\t\t-c <Connection String>\t\t");
            Console.WriteLine("\t\t-db <Data Provider Type>\t\t");
            Console.WriteLine("\t\t[-v] <VersionMajor.Minor.Build.Revision> ");
            Console.WriteLine("\t\t[-f] <Framework Type>\t\t\t");
            Console.WriteLine("\t\t[-aa] \t\t\t\t\t\tenables advanced align");
            Console.WriteLine();
        }

        bool GenerateCode()
        {
            bool success = false;

            // The factory needs the provider chosen through -db. A connection string that the
            // provider rejects throws when it is set, and is reported like a failed connection.
            DataAccessProviderFactory factory = new DataAccessProviderFactory(this.providerInfo.ProviderType);
            IDbConnection connection = null;

            try
            {
                connection = factory.CreateConnection(this.connectionString);
                connection.Open();
                Console.WriteLine("Connection Successful...");

                try
                {
                    // Server reads its connection settings from static members, so they must be
                    // set before the Server is constructed.
                    MyCodeWeaver.DatabaseStructure.Server.ConnectionString = this.connectionString;
                    MyCodeWeaver.DatabaseStructure.Server.ProviderType = this.providerInfo.ProviderType;

                    MyCodeWeaver.DatabaseStructure.Server server = new MyCodeWeaver.DatabaseStructure.Server();
                    MyCodeWeaver.DatabaseStructure.Database database = new MyCodeWeaver.DatabaseStructure.Database();
                    database.Name = connection.Database;

                    server.Databases.Add(database);

                    Console.WriteLine("Cleaning folder from previous code generation...");
                    System.IO.DirectoryInfo outputDir = new System.IO.DirectoryInfo(this.outputFolder);

                    // Every file under the output folder is deleted, recursively, before
                    // generation starts; an empty or wrong output path wipes whatever it resolves
                    // to.
                    foreach (System.IO.FileInfo file in outputDir.GetFiles("*", System.IO.SearchOption.AllDirectories))
                    {
                        file.Delete();
                    }

                    // After the file pass the folders are empty, so each is removed. A parent
                    // deleted with Delete(true) takes its children along, so each later entry is
                    // refreshed and its Exists checked.
                    foreach (System.IO.DirectoryInfo folder in outputDir.GetDirectories("*", System.IO.SearchOption.AllDirectories))
                    {
                        if((folder.ToString() != outputDir.ToString()))
                        {
                            folder.Refresh();
                            if(folder.Exists)
                            {
                                folder.Delete(true);
                            }
                        }
                        
                    }

                    // Only the exact lower-case value "csla" selects the framework generator; any
                    // other value, or none, uses the plain generator.
                    if(this.frameworkType == "csla")
                    {
                        // The three GUIDs are made once, outside the table loop, so every table's
                        // generated files share the same solution and project identifiers.
                        string solutionGuid = Guid.NewGuid().ToString().ToUpper();
                        string libraryGuid = Guid.NewGuid().ToString().ToUpper();
                        string winFormsGuid = Guid.NewGuid().ToString().ToUpper();

                        Console.WriteLine("Generating objects for each table in the database...");
                        // The database object just made reads its tables through its server.
                        foreach (Table table in database.Tables)
                        {
                            Console.WriteLine("Table: " + table.Name);
                            FileGeneratorCSLA fileGenerator = new FileGeneratorCSLA(this.codeVersion);
                            
                            fileGenerator.CustomValue.Add("SOLUTION.GUID", solutionGuid);
                            fileGenerator.CustomValue.Add("PROJECT.LIBRARY.GUID", libraryGuid);
                            fileGenerator.CustomValue.Add("PROJECT.WINFORMS.GUID", winFormsGuid);

                            fileGenerator.Generate(table, this.inputFolder, this.outputFolder, this.advancedAlign);    
                        }
                    }
                    else
                    {
                        Console.WriteLine("Generating objects for each table in the database...");
                        foreach (Table table in database.Tables)
                        {
                            Console.WriteLine("Table: " + table.Name);
                            FileGenerator fileGenerator = new FileGenerator();
                            fileGenerator.Generate(table, this.inputFolder, this.outputFolder, this.advancedAlign);
                        }
                    }


                    Console.WriteLine("Code Generation executed successfully");
                    success = true;

                }
                catch(Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
            catch(Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            finally
            {
                // The connection is closed whether generation succeeded or an exception was
                // caught, provided it was made and is not closed.
                if(connection != null && connection.State != ConnectionState.Closed)
                    connection.Close();
            }

            return success;
        }

        bool OpenConnection()
        {
            return true;
        }
    }
}
