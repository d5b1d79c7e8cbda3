/*
 * Runs the built launcher end to end. Each test instance copies the launcher build into its own
 * temporary folder and rewrites the release address in its config to a loopback port. A test may
 * then start the Python release server on that port with Serve, and should do so before Start.
 * Start then runs the launcher under Mono with HOME redirected into the work folder. The
 * launcher's stdout is collected asynchronously into one locked StringBuilder, and tests check it
 * alongside the files left in the home folder. Dispose kills any process still running and deletes
 * the work folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// Runs the built Launcher.exe under Mono as a user does, against stubs/release_server.py on
    /// 127.0.0.1, with HOME set to a fresh folder so the launcher's home folder lands there.
    /// </summary>
    public class LauncherRunTests : IDisposable
    {
        /// <summary>
        /// Four levels up from the test binary's folder; the build output and stubs paths below are
        /// resolved from here.
        /// </summary>
        static string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
        /// <summary>
        /// The "N" format drops the dashes, and xUnit builds a new instance for each test, so every
        /// test gets its own folder.
        /// </summary>
        string work = Path.Combine(Path.GetTempPath(), "launcher-test-" + Guid.NewGuid().ToString("N"));
        int port = FreePort();
        Process server;
        Process launcher;
        StringBuilder output = new StringBuilder();

        public LauncherRunTests()
        {
            // The launcher's own build, pointed at the stand-in server.
            string app = Path.Combine(work, "app");
            Directory.CreateDirectory(app);
            foreach (string file in Directory.GetFiles(Path.Combine(repo, "src", "bin", "Debug", "net48")))
            {
                File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
            }
            string config = Path.Combine(app, "Launcher.exe.config");
            // After this, the launcher fetches from whatever listens on this port; if nothing
            // does, its requests fail.
            File.WriteAllText(config, File.ReadAllText(config).Replace("https://releases.example/main/", "http://127.0.0.1:" + port + "/"));
        }

        static int FreePort()
        {
            // Port 0 lets the system choose a free port; the listener is stopped right after
            // reading it so the server process can bind that number.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        string Home
        {
            // Single throws unless exactly one folder exists here, so the test needs no hard-coded
            // folder name but does need the launcher to have made exactly one.
            get { return Directory.GetDirectories(Path.Combine(work, "home", ".local", "share")).Single(); }
        }

        string JavawLog
        {
            get { return Path.Combine(Home, "jre", "bin", "javaw.exe.log"); }
        }

        string Output
        {
            get { lock (output) { return output.ToString(); } }
        }

        void Serve(params string[] flags)
        {
            // Arguments are the script, the folder the server lays out, the port, then any flags,
            // all joined with spaces.
            ProcessStartInfo info = new ProcessStartInfo("python3", string.Join(" ", new[] { Path.Combine(repo, "stubs", "release_server.py"), Path.Combine(work, "release"), port.ToString() }.Concat(flags)));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            server = Process.Start(info);
            // The first line is printed once the folder is laid out and the port is open.
            server.StandardOutput.ReadLine();
        }

        void Start()
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", Path.Combine(work, "app", "Launcher.exe"));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["HOME"] = Path.Combine(work, "home");
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Without XDG_DATA_HOME the data folder is resolved from HOME, which Home expects.
            info.EnvironmentVariables.Remove("XDG_DATA_HOME");
            // Clearing first means Output holds only this run, which the one-line download count
            // in the first test relies on.
            lock (output) { output.Clear(); }
            launcher = Process.Start(info);
            // The handler is attached before BeginOutputReadLine, so no line is lost; the final
            // null at end of stream appends an empty line.
            launcher.OutputDataReceived += (sender, e) => { lock (output) { output.AppendLine(e.Data); } };
            launcher.BeginOutputReadLine();
        }

        int Run()
        {
            Start();
            Assert.True(launcher.WaitForExit(60000), Output);
            // The untimed wait lets the asynchronous output handlers finish, so Output is complete
            // before returning.
            launcher.WaitForExit();
            return launcher.ExitCode;
        }

        static void WaitFor(Func<bool> done)
        {
            // Polls at most 600 times at 100 ms, about 60 seconds, and gives up silently; callers
            // assert afterwards.
            for (int i = 0; i < 600 && !done(); i++)
            {
                Thread.Sleep(100);
            }
        }

        // The launcher prints text, then stays open: a message box blocks it, and starting the
        // client would end it within 3 seconds.
        void AssertStaysOpenAfter(string text)
        {
            WaitFor(() => Output.Contains(text));
            Assert.False(launcher.WaitForExit(5000), Output);
            // Checked after the timed wait so a WaitFor timeout still fails with the output shown.
            Assert.Contains(text, Output);
        }

        public void Dispose()
        {
            // Either field stays null when a test skips Serve or Start.
            foreach (Process p in new[] { launcher, server })
            {
                if (p != null && !p.HasExited)
                {
                    p.Kill();
                    p.WaitForExit();
                }
            }
            Directory.Delete(work, true);
        }

        [Fact]
        public void FirstStartFetchesAllAndStartsClientSecondStartKeepsFiles()
        {
            Serve();
            Assert.Equal(0, Run());
            Assert.False(File.Exists(Path.Combine(Home, "Bootstrap.xml")));
            Assert.True(File.Exists(Path.Combine(Home, "jre.zip")));
            // Backslashes are normalized because the logged path may use Windows separators; after
            // one run the log holds exactly one line.
            Assert.Equal("-jar " + Path.Combine(Home, "Client.jar"), File.ReadAllLines(JavawLog).Single().Replace('\\', '/'));

            // Current files: only the release list is downloaded, and the client starts again.
            Assert.Equal(0, Run());
            Assert.Single(Output.Split('\n'), line => line.StartsWith("Download completed."));
            // The second start appends a second line to the same log.
            Assert.Equal(2, File.ReadAllLines(JavawLog).Length);
        }

        [Fact]
        public void DifferingLauncherIsReplacedAndTheNewCopyStartsClient()
        {
            Serve("--newer-launcher");
            // The old launcher starts Updtr.exe and exits; the updater replaces it and starts it.
            Assert.Equal(0, Run());
            // Run returns when the old launcher exits, but the replaced copy starts later, so the
            // log is awaited.
            WaitFor(() => File.Exists(JavawLog));
            Assert.True(File.Exists(JavawLog), Output);
            Assert.Equal(File.ReadAllBytes(Path.Combine(work, "release", "Launcher.exe")), File.ReadAllBytes(Path.Combine(work, "app", "Launcher.exe")));
            // Leftover launcher copies get up to 10 seconds each to end before Dispose removes the
            // folder.
            foreach (Process p in Process.GetProcessesByName("Launcher"))
            {
                p.WaitForExit(10000);
            }
        }

        [Fact]
        public void MismatchedClientIsDeletedAndNotStarted()
        {
            Serve("--wrong-checksum", "client");
            Start();
            AssertStaysOpenAfter("Unpacking jre...");
            Assert.Contains("Client checksum mismatch.", Output);
            Assert.False(File.Exists(Path.Combine(Home, "Client.jar")));
            Assert.True(Directory.Exists(Path.Combine(Home, "jre")));
            Assert.False(File.Exists(JavawLog));
        }

        [Fact]
        public void UnreachableListAndMissingRuntimeStopAtTheirMessage()
        {
            // Nothing listens on the port: the list cannot be fetched and the message box waits.
            Start();
            // No server was started, so the port chosen by FreePort has no listener.
            AssertStaysOpenAfter("Download completed.");
            Assert.False(File.Exists(Path.Combine(Home, "Client.jar")));
            // The field is overwritten by the next Start, so the first process is ended here.
            launcher.Kill();

            // The runtime's archive fails to download, leaving neither archive nor folder.
            Serve("--unserved", "jre");
            Start();
            AssertStaysOpenAfter("JRE checksum mismatch.");
            Assert.True(File.Exists(Path.Combine(Home, "Client.jar")));
            Assert.False(File.Exists(Path.Combine(Home, "jre.zip")));
            Assert.False(Directory.Exists(Path.Combine(Home, "jre")));
        }
    }
}
