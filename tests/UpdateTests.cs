/*
 * Tests the updater form in two ways: inside this process, and as a separate Update.exe run under
 * mono from a fresh temporary folder. NewFolder copies the executable and its System.*.dll
 * assemblies into that folder. Serve starts a python3 script that serves a folder's files on a
 * free loopback port, and Start sets that port as the updater's http_proxy so its HTTP requests
 * reach the script. WaitFor polls the resulting files until they change or about thirty seconds
 * pass.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp;
using Xunit;

namespace Update.Tests
{
    public class UpdateTests
    {
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void SecondUpdaterClosesItselfWhileTheFirstStaysOpen()
        {
            // The first updater lives on the test thread, and DoEvents processes its pending
            // messages before the second updater starts.
            var first = new UPDATE();
            first.Show();
            Application.DoEvents();
            // A known program beside the updater, which the second one must leave alone.
            string known = Path.Combine(Path.GetDirectoryName(typeof(UPDATE).Assembly.Location), "KiemTraDuLieu130.exe");
            File.WriteAllText(known, "old");
            UPDATE second = null;
            // WinForms needs an STA thread, so the second updater gets its own background thread
            // and can run concurrently with the first.
            var other = new Thread(() => { second = new UPDATE(); second.Show(); Application.DoEvents(); }) { IsBackground = true };
            other.SetApartmentState(ApartmentState.STA);
            other.Start();
            try
            {
                // Join returns true only if the thread's work, including the DoEvents pass,
                // finishes within 20 seconds.
                Assert.True(other.Join(20000), "the second updater went on updating");
                Assert.True(second.IsDisposed);
                Assert.True(first.Visible);
                // The file keeping its "old" text shows that the second updater replaced nothing.
                Assert.Equal("old", File.ReadAllText(known));
            }
            finally { File.Delete(known); }
            first.Close();
        }

        [Fact]
        public void UpdatesTheProgramNamedInProgramTxt()
        {
            string app = NewFolder(), server = NewFolder();
            // The new Demo.exe writes started.txt into its working directory, which is how the
            // test later detects that it was launched.
            new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(server, "Demo.exe") },
                "class P { static void Main() { System.IO.File.WriteAllText(\"started.txt\", \"new\"); } }");
            // /bin/sleep acts as the running old program, and the argument 300 keeps it alive for
            // five minutes unless something stops it.
            File.Copy("/bin/sleep", Path.Combine(app, "Demo.exe"));
            File.WriteAllText(Path.Combine(app, "Program.txt"), "Demo.exe\n");
            var old = Process.Start(Path.Combine(app, "Demo.exe"), "300");

            var stub = Serve(server, out int port);
            // The updater must exit on its own within 60 seconds, and the server is killed whether
            // it does or not.
            try { Assert.True(Start(app, port).WaitForExit(60000), "UPDATE did not close by itself"); }
            finally { stub.Kill(); }

            Assert.True(old.WaitForExit(5000), "the old Demo.exe is still running");
            Assert.Equal(File.ReadAllBytes(Path.Combine(server, "Demo.exe")), File.ReadAllBytes(Path.Combine(app, "Demo.exe")));
            Assert.True(WaitFor(() => File.Exists(Path.Combine(app, "started.txt"))), "the new Demo.exe was not started");
        }

        [Fact]
        public void WithoutProgramTxtUpdatesAKnownProgramFoundBesideIt()
        {
            string app = NewFolder(), server = NewFolder();
            // 200000 bytes cycling through 0 to 255 give content that cannot match the local "old"
            // text.
            var bytes = Enumerable.Range(0, 200000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(Path.Combine(server, "Xem_gio.exe"), bytes);
            File.WriteAllText(Path.Combine(app, "Xem_gio.exe"), "old");
            File.WriteAllText(Path.Combine(app, "Xem_gio.exe.config"), "old");

            var stub = Serve(server, out int port);
            var update = Start(app, port);
            // A read that meets a file still being written throws IOException, and WaitFor retries
            // it.
            bool updated = WaitFor(() => File.ReadAllBytes(Path.Combine(app, "Xem_gio.exe")).SequenceEqual(bytes));
            // In this test the updater is not expected to exit on its own, so it is killed.
            update.Kill();
            stub.Kill();
            Assert.True(updated, "Xem_gio.exe was not updated");
            Assert.False(File.Exists(Path.Combine(app, "Xem_gio.exe.config")));
        }

        // A folder of its own holding Update.exe and the assemblies it loads.
        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var file in Directory.GetFiles(Bin, "System.*.dll").Append(Path.Combine(Bin, "Update.exe")))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            return dir;
        }

        // The update server's stand-in from stubs/, serving the files of folder.
        static Process Serve(string folder, out int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the OS pick a free port, and the listener is stopped so that the script
            // can bind it.
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string script = Path.GetFullPath(Path.Combine(Bin, "../../../../stubs/update_server.py"));
            var server = Process.Start(new ProcessStartInfo("python3", script + " " + folder + " " + port) { UseShellExecute = false });
            // The lambda cannot capture an out parameter, so it uses a local copy.
            int p = port;
            WaitFor(() => { try { new TcpClient("127.0.0.1", p).Close(); return true; } catch (SocketException) { return false; } });
            return server;
        }

        // Update.exe started as its users start it, from its own folder.
        static Process Start(string folder, int port)
        {
            var info = new ProcessStartInfo("mono", "Update.exe") { WorkingDirectory = folder, UseShellExecute = false };
            // MONO_IOMAP=all makes mono match paths without regard to case or backslashes.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + port;
            return Process.Start(info);
        }

        static bool WaitFor(Func<bool> done)
        {
            // 300 checks with 100 ms between them allow about 30 seconds. The sleep runs only
            // after a failed check.
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
                try { if (done()) return true; } catch (IOException) { }
            return false;
        }
    }
}
