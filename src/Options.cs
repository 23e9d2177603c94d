/*
 * Declares the command-line options that Program fills through CommandLine.Parser: required paths
 * of the RoboMind export file and the library file, plus login name, password, host address and a
 * verbose flag, each with a default. GetUsage builds the help screen and, through the default
 * handler, adds parsing errors recorded in LastParserState.
 */
using CommandLine;
using CommandLine.Text;

namespace RoboMindEV3Upload
{
    class Options
    {
        [Option('r', "read", Required = true,
          HelpText = "Full filepath of RoboMind export file.")]
        public string InputFile { get; set; }

        [Option('l', "lib", Required = true,
          HelpText = "Full filepath of MonoBrickFirmware.dll.")]
        public string LibFile { get; set; }

        /// <summary>
        /// The user name, password and address defaults are what Program passes to both the SSH and
        /// SCP logins when the options are omitted.
        /// </summary>
        [Option('u', "username", DefaultValue = "root",
          HelpText = "User name for login on EV3")]
        public string UserName { get; set; }

        [Option('p', "password", DefaultValue = "",
          HelpText = "User password for login on EV3")]
        public string Password { get; set; }

        [Option('i', "ipaddress", DefaultValue = "10.0.1.1",
          HelpText = "Host IP address of EV3")]
        public string IpAddress { get; set; }

        [Option('v', "verbose", DefaultValue = false,
          HelpText = "Prints all messages to standard output.")]
        public bool Verbose { get; set; }


        [ParserState]
        public IParserState LastParserState { get; set; }

        [HelpOption]
        public string GetUsage()
        {
            // AutoBuild lists the options from their attributes; the handler appends any parsing
            // errors to the same text.
            var help = HelpText.AutoBuild(this,
              (HelpText current) => HelpText.DefaultParsingErrorsHandler(this, current));
            help.AddPreOptionsLine("----------------------------------------------------");
            help.AddPreOptionsLine("Uploading of RoboMind export script to EV3 using USB");
            help.AddPreOptionsLine("----------------------------------------------------");
            return help;
        }
    }
}
