using System;
using System.IO;
using Xunit;

namespace RoboMindEV3Upload.Tests
{
    public class ProgramTests
    {
        static readonly string[] UsageLines =
        {
            "----------------------------------------------------",
            "Uploading of RoboMind export script to EV3 using USB",
            "-r, --read        Required. Full filepath of RoboMind export file.",
            "-l, --lib         Required. Full filepath of MonoBrickFirmware.dll.",
            "-u, --username    User name for login on EV3",
            "-p, --password    User password for login on EV3",
            "-i, --ipaddress   Host IP address of EV3",
            "-v, --verbose     Prints all messages to standard output.",
            "--help",
        };

        // Runs the program's entry point as `dotnet run` does and returns what it wrote.
        static (string Out, string Error) Run(params string[] args)
        {
            var output = new StringWriter();
            var error = new StringWriter();
            Console.SetOut(output);
            Console.SetError(error);
            typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { args });
            return (output.ToString(), error.ToString());
        }

        [Fact]
        public void HelpPrintsTheUsageScreen()
        {
            var (output, error) = Run("--help");
            Assert.All(UsageLines, line => Assert.Contains(line, error));
            Assert.DoesNotContain("ERROR", error);
            Assert.Equal("", output);
        }

        [Fact]
        public void ArgumentMistakesPrintTheUsageScreenWithTheErrors()
        {
            var (output, error) = Run("-r", "a.cs", "-x");
            Assert.All(UsageLines, line => Assert.Contains(line, error));
            Assert.Contains("ERROR(S):", error);
            Assert.Contains("-l/--lib required option is missing.", error);
            Assert.Contains("-x is an unknown option.", error);
            Assert.DoesNotContain("not found", error);
            Assert.Equal("", output);
        }
    }
}
