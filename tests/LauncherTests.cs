/*
 * Drives the launcher's mainForm end to end against a local python3 HTTP server. A class fixture
 * starts the server once, and each test builds a fresh temporary game folder, makes it the current
 * directory and shows the form. A WinForms timer closes every modal dialog with a preset answer.
 * Tests read private controls and fields by reflection, and Pump spins the message loop until
 * background work shows. The current directory and PATH are process-wide, so test parallelization
 * is turned off for the assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoUpdater.Tests
{
    // The update-server stand-in (python3's http.server over stubs/server) on a free loopback port, and stubs/ on PATH for notepad.exe.
    public class Server : IDisposable
    {
        public readonly string Root, Address;
        readonly Process process;

        public Server()
        {
            // Walks up parent directories from the test binaries until one holds stubs/server, so
            // Root is the folder that src/ and stubs/ are also read from.
            Root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Root + "/stubs/server"))
                Root = Path.GetDirectoryName(Root);
            // Binding to port 0 makes the OS pick a free loopback port; the listener is stopped at
            // once so python3 can bind that same number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Address = "http://127.0.0.1:" + port;
            process = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory \"" + Root + "/stubs/server\"") { UseShellExecute = false, RedirectStandardError = true });
            // Standard error is redirected and drained asynchronously, so the server's request log
            // is consumed as it is written.
            process.BeginErrorReadLine();
            // ':' is the Unix PATH separator, so the stubs folder is searched before the existing
            // entries.
            Environment.SetEnvironmentVariable("PATH", Root + "/stubs:" + Environment.GetEnvironmentVariable("PATH"));
            // Polls every 100 ms until the server answers; after 100 failed tries (about 10
            // seconds) the when filter is false and the WebException escapes, failing the fixture.
            for (int i = 0; ; i++)
            {
                try { new WebClient().DownloadString(Address + "/version/currentVersion.xml"); return; }
                catch (WebException) when (i < 100) { Thread.Sleep(100); }
            }
        }

        public void Dispose() => process.Kill();
    }

    public class LauncherTests : IClassFixture<Server>, IDisposable
    {
        // The stand-in's newest launcher and current game version, as stubs/server serves them.
        const int NewestLauncher = 2, CurrentGame = 5;
        readonly Server server;
        /// <summary>
        /// A WinForms Timer ticks on the UI thread only while messages are pumped: by
        /// Application.Run, by DoEvents in Pump, or by a modal dialog's own loop. That is why a
        /// dialog opened during Load still gets answered.
        /// </summary>
        readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 50 };
        DialogResult answer;
        /// <summary>
        /// xUnit builds a new instance per test, so the count starts at zero in each test; setting
        /// DialogResult closes a modal form, so each dialog is normally counted once.
        /// </summary>
        int dialogs;

        public LauncherTests(Server server)
        {
            this.server = server;
            // Answers every dialog that the launcher opens, as the user would.
            answerer.Tick += (s, e) =>
            {
                // ToList takes a copy first, since closing dialogs changes Application.OpenForms
                // while it would be enumerated.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    dialogs++;
                    dialog.DialogResult = answer;
                }
            };
        }

        public void Dispose() => answerer.Dispose();

        // A new game folder with its own settings and version.xml, made the current directory as the user starts the launcher in it.
        string Game(int launcherVersion, int gameVersion)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // A launcherVersion below NewestLauncher is what makes the launcher offer to update
            // itself.
            File.WriteAllText(dir + "/AutoUpdater.xml", "<settings remoteAddress=\"" + server.Address + "\" version=\"" + launcherVersion + "\" />");
            File.WriteAllText(dir + "/version.xml", "<game version=\"" + gameVersion + "\" />");
            Directory.SetCurrentDirectory(dir);
            return dir;
        }

        // Shows the form so that Load runs, with its dialogs answered by the given result.
        mainForm Open(DialogResult answer)
        {
            // The answer is set and the timer started before Show, because Load may open a dialog
            // during Show.
            this.answer = answer;
            answerer.Start();
            var form = new mainForm();
            form.Show();
            return form;
        }

        /// <summary>
        /// A misspelled field name gives a null FieldInfo and a NullReferenceException; a field of
        /// another type fails the cast.
        /// </summary>
        static T Get<T>(mainForm form, string field) => (T)typeof(mainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        static void Pump(Func<bool> done)
        {
            // Pumps messages every 10 ms until done returns true, failing the test after 30
            // seconds.
            for (var end = DateTime.Now.AddSeconds(30); !done(); Thread.Sleep(10))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
            }
        }

        [Fact]
        public void StartReadsSettingsAndCleansUp()
        {
            string dir = Game(NewestLauncher, CurrentGame);
            // A leftover .old file is planted so the test can check that start-up deletes it.
            File.WriteAllText(dir + "/AutoUpdater.old", "old launcher");
            var form = Open(DialogResult.No);
            Assert.Equal(server.Address, form.remoteAddress);
            Assert.Equal("Auto Updater - Beta", Get<Label>(form, "tHeadText").Text);
            // With the launcher already at NewestLauncher, no self-update prompt may appear.
            Assert.Equal(0, dialogs);
            Assert.False(File.Exists(dir + "/newLauncher.xml"));
            Assert.False(File.Exists(dir + "/AutoUpdater.old"));
            form.Dispose();
        }

        [Fact]
        public void SelfUpdateReplacesAndRestartsTheLauncher()
        {
            string dir = Game(1, CurrentGame);
            File.WriteAllText(dir + "/AutoUpdater.exe", "running launcher");
            // The served new launcher: an assembly with no entry point, so the started copy ends at once.
            File.Copy(typeof(FactAttribute).Assembly.Location, server.Root + "/stubs/server/Launcher/AutoUpdater.exe", true);
            answer = DialogResult.Yes;
            answerer.Start();
            // Run as Program.Main runs it, since the launcher exits to let the new one start.
            Application.Run(new mainForm());
            // One dialog, the Yes to the update prompt; the old exe is kept as .old and the
            // settings version is raised to 2.
            Assert.Equal(1, dialogs);
            Assert.Equal("running launcher", File.ReadAllText(dir + "/AutoUpdater.old"));
            Assert.Equal(File.ReadAllBytes(typeof(FactAttribute).Assembly.Location), File.ReadAllBytes(dir + "/AutoUpdater.exe"));
            Assert.Contains("version=\"" + NewestLauncher + "\"", File.ReadAllText(dir + "/AutoUpdater.xml"));
            Assert.False(File.Exists(dir + "/newLauncher.xml"));
        }

        [Fact]
        public void CheckForUpdatesTellsHowManyAreAvailable()
        {
            // Version 5 is up to date, 4 is one update behind and 1 is several behind; multiUpdate
            // is expected true only below 4, so only for 1.
            foreach (var (version, status, download) in new[] { (CurrentGame, "Game is up-to-date!", false), (CurrentGame - 1, "An update is available!", true), (1, "Multiple updates available!", true) })
            {
                Game(NewestLauncher, version);
                var form = Open(DialogResult.OK);
                Get<Button>(form, "bCheckUpdate").PerformClick();
                Assert.Equal("Current version: " + version, Get<Label>(form, "tVersionText").Text);
                Assert.Equal(status, Get<Label>(form, "tStatusText").Text);
                Assert.Equal(download, Get<Button>(form, "bDownload").Visible);
                Assert.Equal(version < CurrentGame - 1, form.multiUpdate);
                form.Dispose();
            }
        }

        // Checks for updates, downloads them and waits until the launcher is done.
        mainForm Update(string dir)
        {
            var form = Open(DialogResult.OK);
            Get<Button>(form, "bCheckUpdate").PerformClick();
            Get<Button>(form, "bDownload").PerformClick();
            // groupBox1 shows as soon as the click returns, while b1280 stays hidden until the
            // download ends with one OK dialog, which Pump waits for.
            Assert.True(Get<GroupBox>(form, "groupBox1").Visible);
            Assert.False(Get<Button>(form, "b1280").Visible);
            Pump(() => dialogs > 0);
            Assert.Equal(1, dialogs);
            Assert.True(Get<Button>(form, "b1280").Visible);
            Assert.Equal("Version: " + CurrentGame, Get<Label>(form, "tVersionText").Text);
            Assert.Equal(CurrentGame.ToString(), form.readXML(dir + "/version.xml", "game", "version"));
            Assert.True(File.Exists(dir + "/changelog.txt"));
            Assert.False(File.Exists(dir + "/update.xml"));
            return form;
        }

        [Fact]
        public void DownloadsASingleUpdate()
        {
            string dir = Game(NewestLauncher, CurrentGame - 1);
            var form = Update(dir);
            // Updating from 4 to 5 reports two files.
            Assert.Equal("Done updating! 2 Files updated!", Get<Label>(form, "tStatusText").Text);
            form.Dispose();
        }

        [Fact]
        public void DownloadsEveryUpdateAndSkipsAMissingOne()
        {
            string dir = Game(NewestLauncher, 1);
            var form = Update(dir);
            // Updating from 1 reports four files in all, and maps.txt must match the served copy's
            // text.
            Assert.Equal("Done updating! 4 Files updated!", Get<Label>(form, "tStatusText").Text);
            Assert.Equal(File.ReadAllText(server.Root + "/stubs/server/game/data/maps.txt"), File.ReadAllText(dir + "/data/maps.txt"));
            Assert.True(File.Exists(dir + "/readme.txt"));
            form.Dispose();
        }

        // A server that answers 500 for the given paths and sends every other request on to the stand-in.
        string Failing(params string[] paths)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Runs on a background thread so it never keeps the test process alive; each
            // connection is closed after one response.
            new Thread(() =>
            {
                while (true)
                    using (var client = listener.AcceptTcpClient())
                    {
                        // Reads only the request line; for "GET /version/5.xml HTTP/1.1" the
                        // second token is "/version/5.xml".
                        string path = new StreamReader(client.GetStream()).ReadLine().Split(' ')[1];
                        // HTTP/1.0 with no body: a 500 for listed paths and a 302 for the rest,
                        // which the client follows to the same path on the fixture server.
                        byte[] answer = Encoding.ASCII.GetBytes(paths.Contains(path) ? "HTTP/1.0 500 Internal Server Error\r\n\r\n" : "HTTP/1.0 302 Found\r\nLocation: " + server.Address + path + "\r\n\r\n");
                        client.GetStream().Write(answer, 0, answer.Length);
                    }
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void DownloadStopsAtWhatFails()
        {
            // A version list that fails after an earlier one was read, and a server that doesn't answer, stop the update with their error.
            foreach (string failing in new[] { Failing("/version/5.xml"), "http://127.0.0.1:1" })
            {
                Game(NewestLauncher, 1);
                var form = Open(DialogResult.OK);
                Get<Button>(form, "bCheckUpdate").PerformClick();
                // The address is switched only after the check, so the check uses the real server
                // and only the download hits the failing one.
                form.remoteAddress = failing;
                // The WebException comes out of PerformClick itself, so the version lists are read
                // on the click's own thread before groupBox1 is shown.
                Assert.Throws<WebException>(() => Get<Button>(form, "bDownload").PerformClick());
                Assert.False(Get<GroupBox>(form, "groupBox1").Visible);
                form.Dispose();
            }

            // A listed file that fails stops the update before the next file, with no claim that all were updated.
            string game = Game(NewestLauncher, 1);
            var updating = Open(DialogResult.OK);
            Get<Button>(updating, "bCheckUpdate").PerformClick();
            updating.remoteAddress = Failing("/game/data/maps.txt");
            Get<Button>(updating, "bDownload").PerformClick();
            // A failing file is reported later in the status label, so Pump waits for either that
            // error or a final dialog.
            Pump(() => Get<Label>(updating, "tStatusText").Text.StartsWith("Error") || dialogs > 0);
            Assert.Equal("Error - File could not be downloaded", Get<Label>(updating, "tStatusText").Text);
            Assert.Equal(0, dialogs);
            // No changelog.txt is written once a file fails.
            Assert.False(File.Exists(game + "/changelog.txt"));
            updating.Dispose();
        }

        [Fact]
        public void RefusesFilesOutsideTheGameFolder()
        {
            string dir = Game(NewestLauncher, CurrentGame);
            var form = Open(DialogResult.OK);
            var resolve = typeof(mainForm).GetMethod("resolveGamePath", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(Path.GetFullPath(dir + "/data/maps.txt"), resolve.Invoke(form, new object[] { "data", "maps.txt" }));
            // Reflection wraps the method's exception in TargetInvocationException, so the message
            // is read from InnerException; "../data" would leave the game folder.
            var refused = Assert.Throws<TargetInvocationException>(() => resolve.Invoke(form, new object[] { "../data", "maps.txt" }));
            Assert.Equal("Error - File path lies outside the game folder", refused.InnerException.Message);
            form.Dispose();
        }

        [Fact]
        public void LaunchesTheClientOfEachSize()
        {
            // Client names such as name_800x600.exe are read from the launcher's source. Exactly
            // three are expected, and Zip pairs them with the buttons by position, in the order
            // they appear.
            var clients = Regex.Matches(File.ReadAllText(server.Root + "/src/mainForm.cs"), @"\w+_\d+x\d+\.exe").Cast<Match>().Select(m => m.Value).ToList();
            Assert.Equal(3, clients.Count);
            foreach (var (button, client) in new[] { "b800", "b1024", "b1280" }.Zip(clients, (b, c) => (b, c)))
            {
                string dir = Game(NewestLauncher, CurrentGame);
                // The shell script is copied under each exe name; Pump waits until client.log
                // names this client.
                File.Copy(server.Root + "/stubs/client.sh", dir + "/" + client);
                var form = new mainForm();
                // Clicking in Shown runs the button inside Application.Run's loop, which returns
                // once the launcher closes its form.
                form.Shown += (s, e) => Get<Button>(form, button).PerformClick();
                Application.Run(form);
                Pump(() => File.Exists(dir + "/client.log") && File.ReadAllText(dir + "/client.log").Contains(client));
            }
        }
    }
}
