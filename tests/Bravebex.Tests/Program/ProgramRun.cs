/*
 * Gives a test a scratch home folder, launches Bravebex.exe under mono with HOME pointed there,
 * and reads the display's window titles from xwininfo. Start records each child process so Dispose
 * can kill those still running before it deletes the folder. That folder also holds the databases
 * from MakeGsakDatabase and the profile from WriteProfile. WaitFor and WaitForWindow poll because
 * windows appear some time after a start.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Bravebex.Tests.ProgramTests
{
    /// <summary>
    /// Starts Bravebex.exe with a home folder of its own on the test's display, and lists the display's windows.
    /// </summary>
    public sealed class ProgramRun : IDisposable
    {
        private readonly List<Process> processes = new List<Process>();
        private readonly TempFiles tmp = new TempFiles();

        static ProgramRun()
        {
            // System.Data.SQLite registers the SQL functions of the assemblies loaded when it starts:
            // GSAK's index needs the program's collation gsaknocase.
            typeof(GSAKReader).Assembly.GetTypes();
        }

        public string Home => tmp.Dir;
        public string DataPath => Path.Combine(Home, ".config", "Bravebex");

        public static string RepoRoot
        {
            get
            {
                // Walks up from the test binaries' folder to the first folder holding
                // Bravebex.sln. The trailing separator is trimmed because GetDirectoryName of
                // "/r/bin/" is "/r/bin", which would not move up.
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Bravebex.sln")))
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                return dir;
            }
        }

        public Process Start(params string[] args)
        {
            // Each argument is wrapped in double quotes, so one that contains spaces stays a
            // single argument.
            var psi = new ProcessStartInfo("mono", string.Join(" ", new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bravebex.exe") }.Concat(args).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // With HOME set here and XDG_CONFIG_HOME removed, the program's settings land under
            // DataPath rather than in the user's own folders.
            psi.EnvironmentVariables["HOME"] = Home;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            Process process = Process.Start(psi);
            // Both redirected streams are drained and discarded in the background, so a full pipe
            // never stalls the child.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            processes.Add(process);
            return process;
        }

        /// <summary>The names of the display's windows</summary>
        public static string[] WindowNames()
        {
            var psi = new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(psi))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The pattern needs a quoted name right after the hex window id, so windows
                // without a quoted name are left out.
                return Regex.Matches(output, "0x[0-9a-f]+ \"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            }
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 30)
        {
            // Checks the condition about every 200 ms until it holds or the time runs out. With
            // seconds of 0 or less, the condition is never called and the result is false.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(200))
            {
                if (condition())
                    return true;
            }
            return false;
        }

        public static bool WaitForWindow(string name, int seconds = 30)
        {
            return WaitFor(() => WindowNames().Contains(name), seconds);
        }

        /// <summary>A GSAK database made from stubs/GSAK/schema.sql, in a folder of its own.</summary>
        public string MakeGsakDatabase(params string[] sql)
        {
            string dir = Path.Combine(tmp.Dir, "gsak");
            Directory.CreateDirectory(dir);
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(dir, "sqlite.db3")))
            {
                connection.Open();
                // The schema file runs first as one command, then the given statements in order.
                // This lets a caller reshape a table, as with DROP TABLE followed by CREATE TABLE.
                foreach (string statement in new[] { File.ReadAllText(Path.Combine(RepoRoot, "stubs", "GSAK", "schema.sql")) }.Concat(sql))
                {
                    using (var command = new SQLiteCommand(statement, connection))
                        command.ExecuteNonQuery();
                }
            }
            // Returns the folder, because that is what the program is given; sqlite.db3 lies
            // inside it.
            return dir;
        }

        public void WriteProfile(string xml)
        {
            Directory.CreateDirectory(DataPath);
            File.WriteAllText(Path.Combine(DataPath, "Bravebex.xml"), "<profile>" + xml + "</profile>");
        }

        public void Dispose()
        {
            // Processes are ended before the folder is deleted, so none of them still holds files
            // in it.
            foreach (Process process in processes)
            {
                if (!process.HasExited)
                    process.Kill();
                process.WaitForExit(5000);
            }
            tmp.Dispose();
        }
    }
}
