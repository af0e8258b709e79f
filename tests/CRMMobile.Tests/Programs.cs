using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CRMMobile.Tests
{
    /// <summary>
    /// Runs one of the solution's programs (built beside this test project) with dotnet.
    /// </summary>
    static class Programs
    {
        public static Process Start(string project, string arguments, string deviceDir = null)
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "CRMMobile.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            // bin/<Configuration>/<framework>/ of this project names the build to run.
            string[] build = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar).TakeLast(2).ToArray();
            string dll = Path.Combine(root, "stubs", project, "bin", build[0], build[1], project + ".dll");
            var info = new ProcessStartInfo("dotnet", $"\"{dll}\" {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                WorkingDirectory = Path.GetDirectoryName(dll),
            };
            if (deviceDir != null)
                info.Environment["CRM_DEVICE_DIR"] = deviceDir;
            return Process.Start(info);
        }

        public static void Stop(Process process)
        {
            try { if (!process.HasExited) process.Kill(true); } catch (InvalidOperationException) { }
            process.Dispose();
        }
    }

    /// <summary>
    /// The ticket server stand-in on a free loopback port, with its seed: users ana/ana123, bruno/bruno123.
    /// </summary>
    public sealed class Server : IDisposable
    {
        readonly Process process;

        public string Url { get; }

        public Server()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}";
            process = Programs.Start("CrmServer", "--urls " + Url);
            using var http = new HttpClient();
            for (int i = 0; i < 100; i++)
            {
                try { if (http.GetAsync(Url + "/api/swagger/").Result.IsSuccessStatusCode) return; }
                catch (AggregateException) { }
                Thread.Sleep(200);
            }
            throw new InvalidOperationException("the server did not start");
        }

        public void Dispose() => Programs.Stop(process);
    }

    /// <summary>
    /// The phone: the host program with the app, driven by its commands; each answer is the screen after it.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        readonly Process process;
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();

        public string DeviceDir { get; }

        /// <summary>The screen after the last command.</summary>
        public string Screen { get; private set; }

        /// <param name="deviceDir">The device's folder: a new one unless the test restarts the same phone.</param>
        /// <param name="arguments">The host's options, e.g. "--network off".</param>
        public Phone(string deviceDir = null, string arguments = "")
        {
            DeviceDir = deviceDir ?? Directory.CreateTempSubdirectory("crm-device-").FullName;
            process = Programs.Start("AndroidHost", arguments, DeviceDir);
            process.OutputDataReceived += (s, e) => { if (e.Data == null) lines.CompleteAdding(); else lines.Add(e.Data); };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            Screen = ReadScreen();
        }

        public string Do(string command)
        {
            process.StandardInput.WriteLine(command);
            return Screen = ReadScreen();
        }

        /// <summary>Repeats "screen" until the text shows up, for what the app does on its own time.</summary>
        public string WaitFor(string text, int seconds = 20)
        {
            for (var until = DateTime.UtcNow.AddSeconds(seconds); !Screen.Contains(text) && DateTime.UtcNow < until;)
                Do("screen");
            return Screen;
        }

        string ReadScreen()
        {
            var screen = new StringBuilder();
            while (lines.TryTake(out string line, TimeSpan.FromSeconds(60)) && line != "----")
                screen.AppendLine(line);
            return screen.ToString();
        }

        /// <summary>Ends the app as the system does, keeping the device's folder.</summary>
        public void Dispose()
        {
            try { process.StandardInput.WriteLine("quit"); process.WaitForExit(5000); } catch (IOException) { }
            Programs.Stop(process);
        }

        /// <summary>A phone set up for the server and signed in as ana, on the ticket home.</summary>
        public static Phone SignedIn(Server server)
        {
            var phone = new Phone();
            phone.Do("tap Não tenho um QR Code");
            phone.Do("type txtEnderecoURL " + server.Url);
            phone.Do("tap Salvar");
            phone.Do("type entryUsuario ana");
            phone.Do("type entrySenha ana123");
            phone.Do("tap Entrar");
            phone.WaitFor("ListaAtendimentosAAtuar");
            return phone;
        }
    }
}
