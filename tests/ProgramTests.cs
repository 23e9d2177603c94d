/*
 * Runs the program's entry point in-process against a Node server started for each test on a fresh
 * temporary folder that serves as the brick's root. Console output and error are captured into
 * strings. The tests then check the usage screen, the bytes of uploaded files, and that failing
 * runs leave that folder empty. Dispose kills the server when each test ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace RoboMindEV3Upload.Tests;

// Each test has the EV3 stand-in serving a fresh folder as the brick's `/`.
public class ProgramTests : IDisposable
{
    readonly string brick = Directory.CreateTempSubdirectory().FullName;
    readonly Process node;

    public ProgramTests()
    {
        node = Process.Start(new ProcessStartInfo("node", ["../../../../stubs/ev3/server.js", brick]) { RedirectStandardOutput = true });
        // Blocks until the server writes its first line of output, so the test body starts only
        // after that line appears.
        node.StandardOutput.ReadLine();
    }

    public void Dispose()
    {
        node.Kill();
    }

    static (string, string Error) Run(params string[] args)
    {
        var output = new StringWriter();
        var error = new StringWriter();
        Console.SetOut(output);
        Console.SetError(error);
        typeof(Program).Assembly.EntryPoint.Invoke(null, [(string[])[.. args, "-i", "127.0.0.1"]]);
        return (output.ToString(), error.ToString());
    }

    static string MakeFile(string name)
    {
        var path = Directory.CreateTempSubdirectory().FullName + "/" + name;
        // The 16 random bytes of a new Guid give each file distinct content, so byte comparisons
        // catch a swapped or stale upload.
        File.WriteAllBytes(path, Guid.NewGuid().ToByteArray());
        return path;
    }

    static readonly string Dashes = new string('-', 52) + "\n";

    /// <summary>
    /// In the second case "-r" consumes "a.cs", so only "-l" is reported missing, and that report
    /// comes after the unknown "-x".
    /// </summary>
    [Theory]
    [InlineData("", "--help")]
    [InlineData("ERROR(S):\n  -x is an unknown option.\n  -l/--lib required option is missing.\n", "-r", "a.cs", "-x")]
    public void UsageScreen(string errors, params string[] args)
    {
        var usage = Dashes + "Uploading of RoboMind export script to EV3 using USB\n" + Dashes + "\n" +
            "  -r, --read        Required. Full filepath of RoboMind export file.\n" +
            "  -l, --lib         Required. Full filepath of MonoBrickFirmware.dll.\n" +
            "  -u, --username    User name for login on EV3\n" +
            "  -p, --password    User password for login on EV3\n" +
            "  -i, --ipaddress   Host IP address of EV3\n" +
            "  -v, --verbose     Prints all messages to standard output.\n" +
            "  --help            Display this help screen.\n";
        Assert.Equal(("", errors + usage), Run(args));
    }

    [Fact]
    public void UploadPutsBothFilesIntoTheProjectFolder()
    {
        var script = MakeFile("it's a maze.cs");
        var lib = MakeFile("MonoBrickFirmware.dll");
        // With "-v" the only expected output is the filename line, and nothing goes to the error
        // stream.
        Assert.Equal(("Filename: " + script + "\n", ""), Run("-r", script, "-l", lib, "-v"));
        // The project folder takes the script's name without its extension, under /home/root/apps.
        var folder = brick + "/home/root/apps/it's a maze/";
        Assert.Equal(File.ReadAllBytes(script), File.ReadAllBytes(folder + "it's a maze.cs"));
        Assert.Equal(File.ReadAllBytes(lib), File.ReadAllBytes(folder + "MonoBrickFirmware.dll"));
    }

    [Fact]
    public void MistakesUploadNothing()
    {
        var script = MakeFile("Maze.cs");
        var lib = MakeFile("MonoBrickFirmware.dll");
        Assert.Contains("Inputfile [none.cs] not found.", Run("-r", "none.cs", "-l", lib).Error);
        Assert.Contains("Libfile [none.dll] not found.", Run("-r", script, "-l", "none.dll").Error);
        Assert.StartsWith("RoboMindEV3Upload ERROR: ", Run("-r", script, "-l", lib, "-p", "x").Error);
        // None of the three failing runs may create anything under the served root.
        Assert.Empty(Directory.GetFileSystemEntries(brick));
        // A plain file where the apps folder should be makes the upload fail, yet without "-v" the
        // run is expected to print nothing on either stream.
        Directory.CreateDirectory(brick + "/home/root");
        File.WriteAllText(brick + "/home/root/apps", "");
        Assert.Equal(("", ""), Run("-r", script, "-l", lib));
    }
}
