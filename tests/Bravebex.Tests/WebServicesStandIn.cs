/*
 * Starts the built WebServices program under mono on a free local port for one test, and kills it
 * on Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Bravebex.Tests.ProgramTests;

namespace Bravebex.Tests
{
    /// <summary>Runs stubs/WebServices on a free port of 127.0.0.1 for one test.</summary>
    public sealed class WebServicesStandIn : IDisposable
    {
        private readonly Process process;

        public string Url { get; }

        public WebServicesStandIn(string placesFile = null)
        {
            // Finds the port by binding to port 0 and releasing it. The port and an optional
            // places file are passed to the program as arguments.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            string exe = Path.Combine(ProgramRun.RepoRoot, "stubs", "WebServices", "bin", "Debug", "net48", "WebServices.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + (placesFile == null ? "" : " \"" + placesFile + "\""))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Blocks until the program prints its first line, so the constructor returns only
            // after that.
            process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit(5000);
        }
    }
}
