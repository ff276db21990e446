/*
 * Command-line entry point that parses options with CommandLineParser, reads the global settings
 * JSON, then either prints a configuration summary or runs a send or contacts job through
 * FaxcoreWebClient. Run returns the process exit code: 0 when a path finishes, and 1 when parsing
 * fails, a settings file is missing or deserializes to null, or the command is unknown. Init on a
 * new client runs before ping, send or contacts, and SendFax and GetAddressBook are then called as
 * static methods.
 */
using CommandLine;
using Newtonsoft.Json;

namespace Faxapp
{
    public class Program
    {
        //parse the options, then run the job they name
        public static int Main(string[] args)
        {
            return Parser.Default.ParseArguments<Options>(args).MapResult(Run, _ => 1);
        }

        private static int Run(Options options)
        {
            GlobalSettings? globalSettings = ReadSettings<GlobalSettings>(options.GlobalSettingsFilePath);
            if (globalSettings == null) return 1;
            // --connector-only shows the configuration without calling the server
            if (options.ConnectorOnly) return ShowConfiguration(globalSettings);

            new FaxcoreWebClient().init(globalSettings);
            // --ping shows it once init has got a token from the server
            if (options.Ping) return ShowConfiguration(globalSettings);

            switch (options.Command)
            {
                case "send":
                    JobSettings? jobSettings = ReadSettings<JobSettings>(options.JobSettingsFilePath);
                    if (jobSettings == null) return 1;
                    FaxcoreWebClient.SendFax(jobSettings, globalSettings);
                    return 0;
                case "contacts":
                    ContactSettings? contactSettings = ReadSettings<ContactSettings>(options.ContactSettingsFilePath);
                    if (contactSettings == null) return 1;
                    FaxcoreWebClient.GetAddressBook(contactSettings);
                    return 0;
                default:
                    return Fail("Unknown command '" + options.Command + "'; use send or contacts.");
            }
        }

        //read a settings file as the client does, with Json.NET
        private static T? ReadSettings<T>(string path) where T : class
        {
            // A file holding the JSON literal null also yields null, which the callers treat like
            // a missing file and exit with 1, but without printing an error.
            if (File.Exists(path)) return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
            Fail("Settings file not found: '" + path + "'.");
            return null;
        }

        private static int ShowConfiguration(GlobalSettings globalSettings)
        {
            // Only custName, svcAddr and clientID are printed, so the other global settings stay
            // out of the output.
            Console.WriteLine(JsonConvert.SerializeObject(new { globalSettings.custName, globalSettings.svcAddr, globalSettings.clientID }, Formatting.Indented));
            return 0;
        }

        //error JSON in the form GetAddressBook prints
        private static int Fail(string message)
        {
            Console.WriteLine(JsonConvert.SerializeObject(new { code = 1, message }, Formatting.Indented));
            return 1;
        }
    }
}
