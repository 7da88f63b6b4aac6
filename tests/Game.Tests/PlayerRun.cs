/*
 * Launches the built Player stub as a separate dotnet process, feeds it input lines on standard
 * input and returns everything it printed. The repository root is found once from the test
 * binaries' folder, and each test can get a fresh temporary data folder so runs do not share saved
 * state. Start returns a task so several players can run side by side; Run waits for it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Game.Tests
{
    /// <summary>Runs the built stubs/Player with typed lines, as a user at a terminal would.</summary>
    static class PlayerRun
    {
        public static readonly string Root = FindRoot();

        /// <summary>
        /// Walks up from the test output folder until a folder holding Game.sln is found.
        /// </summary>
        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Game.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        public static string NewDataDir()
        {
            // A new GUID per call keeps data folders apart even for tests running at the same
            // time.
            var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Run(string dataDir, params string[] lines) => Start(dataDir, lines).Result;

        public static System.Threading.Tasks.Task<string> Start(string dataDir, params string[] lines) => Start("", dataDir, lines);

        /// <summary>options: further command-line options of the player.</summary>
        public static System.Threading.Tasks.Task<string> Start(string options, string dataDir, string[] lines)
        {
            // Takes the build configuration from the output path: for ".../bin/Release/net10.0/"
            // the trailing slash is trimmed and the parent folder name "Release" is used.
            var config = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/', '\\')).Parent.Name;
            var dll = Path.Combine(Root, "stubs", "Player", "bin", config, "net10.0", "Player.dll");
            if (!File.Exists(dll)) throw new FileNotFoundException("build stubs/Player first", dll);
            var psi = new ProcessStartInfo("dotnet", $"\"{dll}\" --data \"{dataDir}\" {options}")
            {
                WorkingDirectory = Root,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardInputEncoding = new UTF8Encoding(false),
            };
            var process = Process.Start(psi);
            var errors = new StringBuilder();
            // Only lines that look like a .NET exception or an unhandled crash are collected; the
            // lock is needed because this handler runs on a reader thread.
            process.ErrorDataReceived += (s, e) => { if (e.Data != null && (e.Data.StartsWith("[error] System.") || e.Data.StartsWith("Unhandled"))) lock (errors) errors.AppendLine(e.Data); };
            process.BeginErrorReadLine();
            foreach (var line in lines) process.StandardInput.WriteLine(line);
            // Closing standard input tells the player no more lines are coming, so it can finish.
            process.StandardInput.Close();
            // Standard output is read before waiting so a full pipe cannot stall the player while
            // the test waits for it to exit.
            var output = process.StandardOutput.ReadToEndAsync();
            return System.Threading.Tasks.Task.Run(() =>
            {
                // After 90 seconds the player and its child processes are killed, and the output
                // read so far is returned.
                if (!process.WaitForExit(90000)) process.Kill(true);
                if (errors.Length > 0) throw new Exception("the player failed:\n" + errors);
                return output.Result;
            });
        }
    }
}
