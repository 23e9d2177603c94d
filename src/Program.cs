/*
 * Copies a RoboMind export file and a library file to an EV3 over SSH. After parsing the options
 * and checking that both local files exist, it opens an SshClient to create the target folder.
 * Only if that command exits with status 0 does it open an ScpClient with the same credentials and
 * copy both files into that folder under their own names. Any exception is written to standard
 * error, and the finally block disconnects whichever client is still connected.
 */
using System;
using System.IO;
using Renci.SshNet;

namespace RoboMindEV3Upload
{
    class Program
    {
        static void Main(string[] args)
        {
            var options = new Options();
            if (CommandLine.Parser.Default.ParseArguments(args, options))
            {
                if (!File.Exists(options.InputFile))
                {
                    Console.Error.WriteLine("RoboMindEV3Upload.exe ERROR: Inputfile [{0}] not found.", options.InputFile);
                    return;
                }
                if (!File.Exists(options.LibFile))
                {
                    Console.Error.WriteLine("RoboMindEV3Upload ERROR: Libfile [{0}] not found.", options.LibFile);
                    return;
                }
                if (options.Verbose) Console.WriteLine("Filename: {0}", options.InputFile);
                // Example: an input of C:\exports\Maze.txt gives projectfolder Maze and
                // uploadfolder /home/root/apps/Maze.
                var projectfolder = Path.GetFileNameWithoutExtension(options.InputFile);
                var inputfilename = Path.GetFileName(options.InputFile);
                var libfilename = Path.GetFileName(options.LibFile);
                var uploadfolder = "/home/root/apps/" + projectfolder;
                SshClient sshClient = null;
                ScpClient scpClient = null;

                try
                {
                    sshClient = new SshClient(options.IpAddress, options.UserName, options.Password);
                    sshClient.Connect();
                    var exitstatus = 0;
                    // Each single quote is closed, escaped and reopened so the shell sees the
                    // folder as one literal argument; -p makes the command succeed when the folder
                    // already exists.
                    var cmd = "mkdir -p '" + uploadfolder.Replace("'", "'\\''") + "'";
                    using (SshCommand sc = sshClient.CreateCommand(cmd))
                    {
                        sc.Execute();
                        exitstatus = sc.ExitStatus;
                    }
                    sshClient.Disconnect();
                    // A nonzero exit status skips the upload without printing any message.
                    if (exitstatus == 0)
                    {
                        scpClient = new ScpClient(options.IpAddress, options.UserName, options.Password);
                        scpClient.Connect();
                        var inputfilepath = new FileInfo(options.InputFile);
                        var libfilepath = new FileInfo(options.LibFile);
                        scpClient.Upload(inputfilepath, uploadfolder + "/" + inputfilename);
                        scpClient.Upload(libfilepath, uploadfolder + "/" + libfilename);
                        scpClient.Disconnect();
                    }

                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("RoboMindEV3Upload ERROR: {0}", ex.Message);
                }
                finally
                {
                    if (sshClient != null && sshClient.IsConnected) sshClient.Disconnect();
                    if (scpClient !=null && scpClient.IsConnected) scpClient.Disconnect();
                }
            }
        }
    }
}
