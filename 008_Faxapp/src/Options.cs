/*
 * Holds the command-line options read by the CommandLine library, plus plain classes that the JSON
 * settings files and the token reply are read into. Options has a positional command and
 * subcommand, two flags, and paths to the job, global and contact settings files. The other
 * classes mirror those files' fields: strings start empty, and the two job arrays start null.
 */
using CommandLine;

namespace Faxapp

{
    #pragma warning disable CS8618, CS8602, CS8601, CS8603, CS8600
    #region Setting object Declarations

    //store command options
    public class Options
    {
        /// <summary>
        /// Every option is optional, so an absent one keeps its default: false for flags, empty
        /// string for text.
        /// </summary>
        [Option(
            longName: "connector-only",
            Required = false,
            HelpText = "Display basic configuration")]
        public bool ConnectorOnly { get; set; }

        [Option(
            longName: "ping",
            Required = false,
            HelpText = "Display basic configuration")]
        public bool Ping { get; set; }

        /// <summary>
        /// Positional values: the first bare word fills Command and the second fills Subcommand.
        /// </summary>
        [Value(0, MetaName = "command", Required = false,
           HelpText = "The main command.")]
        public string Command { get; set; } = string.Empty;

        //subcommand option
        [Value(1, MetaName = "subcommand", Required = false,
         HelpText = "The subcommand to execute.")]
        public string Subcommand { get; set; } = string.Empty;

        //jobSettings.json filepath option
        [Option(
            longName: "job-settings",
            Required = false,
            HelpText = "Path to jobSettings.json.")]
        public string JobSettingsFilePath { get; set; } = string.Empty;

        //globalSettings.json filepath option
        [Option(
            longName: "global-settings",
            Required = false,
            HelpText = "Path to globalSettings.json.")]
        public string GlobalSettingsFilePath { get; set; } = string.Empty;

        //contactSettings.json filepath option
        [Option(
             longName: "contact-settings",
             Required = false,
             HelpText = "Path to contactSettings.json.")]
        public string ContactSettingsFilePath { get; set; } = string.Empty;
    }


    //store documents info
    public class JobSettings
    {
        public string deliveryProtocol { get; set; } = string.Empty;
        public string Sender { get; set; } = string.Empty;
        public string Subject { get; set; } = string.Empty;
        public string Priority { get; set; } = string.Empty;
        /// <summary>
        /// Null when the JSON lacks the key. The send path reads the Length of both arrays, so both
        /// must be present to send.
        /// </summary>
        public Document[]? Documents { get; set; }
        public Destination[]? Destinations { get; set; }
    }

    public class Document
    {
        public string Name { get; set; } = string.Empty;
        public string Path { get; set; } = string.Empty;
    }

    public class Destination
    {
        /// <summary>
        /// Sent as the recipient's address. toName and toCompanyName go out as the display name and
        /// the company.
        /// </summary>
        public string to { get; set; } = string.Empty;
        public string toName { get; set; } = string.Empty;
        public string toCompanyName { get; set; } = string.Empty;
    }

    //store global parameters
    public class GlobalSettings
    {
        public string custName { get; set; } = string.Empty;
        public string axKey { get; set; } = string.Empty;
        /// <summary>
        /// Becomes the HttpClient base address, so it must be an absolute URI. clientID and
        /// clientSecret make up the token request.
        /// </summary>
        public string? svcAddr { get; set; } = string.Empty;
        public string? clientID { get; set; } = string.Empty;
        public string? clientSecret { get; set; } = string.Empty;
    }

    public class ContactSettings
    {
        /// <summary>
        /// Matched exactly against each account's preferred address to find the owner's login.
        /// </summary>
        public string ownerEmailAddress { get; set; } = string.Empty;
    }

    //oauth token's json format
    public class OauthToken
    {
        /// <summary>
        /// Property names match the snake_case keys of the token reply.
        /// </summary>
        public string access_token { get; set; } = string.Empty;
        public string token_type { get; } = string.Empty;
        public string expires_in { get; set; } = string.Empty;
        public string refresh_token { get; set; } = string.Empty;
    }

    #endregion

}
