using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace KGnPmrepBD.Tests
{
    // Runs the built application server stand-in under mono on a free port.
    public sealed class StandIn : IDisposable
    {
        static readonly string Exe = Path.Combine(AppContext.BaseDirectory,
            "../../../../../stubs/KGnPmrepWCF/bin/Debug/net48/KGnPmrepWCF.exe");
        public readonly string Address;
        Process process;

        public StandIn()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Address = "localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Start();
        }

        public void Start()
        {
            // Start blocks until the server's first stdout line, its listening message, so the
            // server is open once Start returns; a null line means the process exited before that.
            process = Process.Start(new ProcessStartInfo("mono", Exe + " " + Address.Split(':')[1]) { RedirectStandardOutput = true });
            if (process.StandardOutput.ReadLine() == null)
                throw new InvalidOperationException("the stand-in did not start: " + Exe);
        }

        public void Stop()
        {
            process.Kill();
            process.WaitForExit();
        }

        public void Dispose() => Stop();
    }
}
