/*
 * Drives the tray player end to end. Each test builds a fresh frmPlayer against the shared service
 * fixture, after clearing the fixture and removing the per-user registry key. The tests then click
 * menu items the way the mouse does and check the player's URL and state, menu texts, balloon
 * tips, registry values and the requests the service logged. Private fields of the form and of the
 * WinForms windows are read by reflection. Dispose closes every open form and resets the static
 * IsActive flag, so that one test's active user does not carry into the next.
 */
namespace RadioPlayer.Tests
{
    using System;
    using System.Configuration;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using Forms;
    using Microsoft.Win32;
    using Newtonsoft.Json.Linq;
    using WMPLib;
    using Xunit;

    /// <summary>
    ///     The player's jobs, through frmPlayer as Program creates it, with the service stand-in running
    /// </summary>
    public class FrmPlayerTests : IClassFixture<ServiceHost>, IDisposable
    {
        /// <summary>
        /// This per-user key holds the last station saved on Quit. It is deleted before each test
        /// so that a saved station cannot change what the menu offers.
        /// </summary>
        private const string Key = "SOFTWARE\\Pelraria\\Norvavel";
        private readonly ServiceHost service;
        private readonly frmPlayer form;

        public FrmPlayerTests(ServiceHost service)
        {
            this.service = service;
            // The fixture is shared by the whole class, so it is cleared before each test.
            // Negative checks such as WaitFor("POST") in EmptyBoxIsAnsweredAndNothingSent rely on
            // this.
            this.service.Clear();
            // Passing false lets the delete succeed when the key is absent.
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            // The form is built after the key is gone, because the constructor alone already
            // starts the welcome clip.
            this.form = new frmPlayer();
        }

        /// <summary>
        /// Reached by its private field name, so renaming the field in frmPlayer breaks every test
        /// that uses it.
        /// </summary>
        private ContextMenuStrip Menu => Field<ContextMenuStrip>(this.form, "contextMenuStrip1");

        private WindowsMediaPlayer Player => Field<WindowsMediaPlayer>(this.form, "player");

        public void Dispose()
        {
            this.form.Dispose();
            // ToList copies OpenForms first, because disposing a form removes it from that
            // collection while it is being enumerated.
            foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
            {
                open.Dispose();
            }

            // IsActive is static. Without this reset, forms in later tests would act for an active
            // user.
            frmPlayer.IsActive = false;
        }

        [Fact]
        public void StartPlaysWelcomeClipThenHidesToTray()
        {
            Assert.EndsWith("welcome.mp3", this.Player.URL);
            Assert.Equal(WMPPlayState.wmppsPlaying, this.Player.playState);

            // Showing the form is expected to hide it to the tray at once and raise the balloon
            // that explains the menu.
            this.form.Show();
            Application.DoEvents();

            Assert.False(this.form.Visible);
            Assert.Contains(Balloons(), text => text.Contains("RIGHT  button"));
        }

        [Fact]
        public void ClosingHidesToTrayAndKeepsRunning()
        {
            this.form.Show();
            // Show, Normal, then Show again makes sure the form is really on screen before Close,
            // so the check is that Close hides the form rather than disposing it.
            this.form.WindowState = FormWindowState.Normal;
            this.form.Show();

            this.form.Close();

            Assert.False(this.form.Visible);
            Assert.False(this.form.IsDisposed);

            // A shutdown close is simulated by calling the protected OnFormClosing directly. The
            // form must leave Cancel false so that the program can end.
            var shutdown = new FormClosingEventArgs(CloseReason.WindowsShutDown, false);
            typeof(Form).GetMethod("OnFormClosing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.form, new object[] { shutdown });
            Assert.False(shutdown.Cancel);
        }

        [Fact]
        public void DownloadImageReturnsServedImageOrNull()
        {
            // This listener serves exactly one request, with a 3 by 2 PNG. After Stop, the second
            // download finds nothing listening, so DownloadImage must return null rather than
            // throw.
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:5081/");
            listener.Start();
            listener.BeginGetContext(
                result =>
                {
                    HttpListenerContext context = listener.EndGetContext(result);
                    new Bitmap(3, 2).Save(context.Response.OutputStream, ImageFormat.Png);
                    context.Response.Close();
                },
                null);

            Image image = this.form.DownloadImage("http://localhost:5081/logo.png");
            listener.Stop();

            Assert.Equal(new Size(3, 2), image.Size);
            Assert.Null(this.form.DownloadImage("http://localhost:5081/logo.png"));
        }

        [Fact]
        public void LoadRegistersUserAndFillsGenresFromService()
        {
            this.form.Show();

            // The service logs the method, the resource and the form body. For users, the first
            // field is user, because RegisterUser posts an empty collection before Post appends
            // user and machine.
            Assert.True(this.service.WaitFor("POST users user=" + Environment.UserName));
            var genres = new[] { "top20", "rock", "sports", "news", "jazz", "dance", "decades" };
            var captions = new[] { "Top 20 - UK", "Rock", "Sports", "News", "Jazz", "Dance", "Decades" };
            for (int i = 0; i < genres.Length; i++)
            {
                // The expected names are fetched from the service itself, so the check follows
                // whatever station data it holds and compares order as well as content.
                var expected = JObject.Parse(new WebClient().DownloadString(ConfigurationManager.AppSettings["ApiUrl"] + "stations/" + genres[i]))["RadioList"].Select(station => (string)station["name"]);
                Assert.Equal(expected, this.Genre(captions[i]).DropDownItems.Cast<ToolStripItem>().Select(item => item.Text));
            }

            // Only the last four entries are fixed. The genre menus come before them.
            Assert.Equal(new[] { "Register", "Help me", "About Norvavel", "Quit" }, this.Menu.Items.Cast<ToolStripItem>().Skip(this.Menu.Items.Count - 4).Select(item => item.Text));
        }

        [Fact]
        public void PickByInactiveUserPlaysWarningOnly()
        {
            this.form.Show();
            // Balloons are counted before the pick, so the check below means no new balloon
            // appeared.
            int balloons = Balloons().Length;

            // The user is inactive here: Dispose resets IsActive and the service answers the users
            // post with inactive.
            Click(this.Genre("Rock").DropDownItems[0]);

            Assert.EndsWith("warning.mp3", this.Player.URL);
            // Items[1] is the stop entry. It stays hidden because only the warning was played.
            Assert.False(this.Menu.Items[1].Available);
            Assert.Equal(balloons, Balloons().Length);
            // No track request may be posted for a warning.
            Assert.False(this.service.WaitFor("POST track"));
        }

        [Fact]
        public void PickStopAndPlayByActiveUser()
        {
            this.form.Show();
            // Set after Show, because the users reply received during load sets IsActive to false
            // for an inactive user.
            frmPlayer.IsActive = true;
            ToolStripItem station = this.Genre("Jazz").DropDownItems[1];

            Click(station);

            Assert.Equal("http://stream.example.com/swing-lantern", this.Player.URL);
            Assert.Equal(WMPPlayState.wmppsPlaying, this.Player.playState);
            Assert.Equal("Stop playing Swing Lantern", this.Menu.Items[1].Text);
            Assert.Contains("Playing Swing Lantern", Balloons());
            Assert.True(this.service.WaitFor("POST track state=Play"));

            // Once playing, Items[1] reads "Stop playing ...". After the stop, Items[0] offers the
            // same station again.
            Click(this.Menu.Items[1]);

            Assert.Equal(WMPPlayState.wmppsStopped, this.Player.playState);
            Assert.True(this.Menu.Items[0].Available);
            Assert.Equal("Play Swing Lantern", this.Menu.Items[0].Text);
            Assert.True(this.service.WaitFor("POST track state=Stop"));

            // Playing from Items[0] must reuse the stream URL that was kept through the stop.
            Click(this.Menu.Items[0]);

            Assert.Equal("http://stream.example.com/swing-lantern", this.Player.URL);
            Assert.Equal(WMPPlayState.wmppsPlaying, this.Player.playState);
        }

        [Fact]
        public void AboutAndHelpOpenSitePagesInBrowser()
        {
            // Mono 6.8 runs the address given to Process.Start as a command found on PATH and never
            // reaches its xdg-open fallback, so the fake browser for each address stands at that path,
            // each in a folder of its own, as the first address is a folder of the second.
            string opened = Path.Combine(Path.GetTempPath(), "norvavel-opened.txt");
            File.Delete(opened);
            string path = Environment.GetEnvironmentVariable("PATH");
            foreach (string address in new[] { "http://www.norvavel.example/support", "http://www.norvavel.example" })
            {
                // Folders are named by the address length: 27 for the site address and 35 for the
                // support one. Each fake browser is a shell script at the path the address forms
                // once // becomes /.
                string folder = Path.Combine(Path.GetTempPath(), "norvavel-browser-" + address.Length);
                string browser = Path.Combine(folder, address.Replace("//", "/"));
                Directory.CreateDirectory(Path.GetDirectoryName(browser));
                // The script appends its address to one shared file, which is how the test sees
                // the browser being started.
                File.WriteAllText(browser, "#!/bin/sh\necho " + address + " >> " + opened + "\n");
                Process.Start(new ProcessStartInfo("chmod", "+x " + browser) { UseShellExecute = false }).WaitForExit();
                // Each folder goes to the front of PATH so that the lookup finds these scripts
                // first.
                path = folder + ":" + path;
            }

            Environment.SetEnvironmentVariable("PATH", path);
            this.form.Show();

            Click(this.Item("About Norvavel"));
            Click(this.Item("Help me"));

            // Polls up to 50 times at 100 ms, about five seconds, because the scripts run as
            // separate processes and may finish after the clicks return.
            for (int i = 0; i < 50 && (!File.Exists(opened) || File.ReadAllLines(opened).Length < 2); i++)
            {
                Thread.Sleep(100);
            }

            // The lines are sorted because the two processes may write in either order.
            Assert.Equal(new[] { "http://www.norvavel.example", "http://www.norvavel.example/support" }, File.ReadAllLines(opened).OrderBy(line => line));
        }

        [Fact]
        public void LoadWithServiceDownLeavesGenresEmpty()
        {
            // The service is stopped before Show so that the load's requests fail. The finally
            // block restarts it, because the fixture serves later tests too.
            this.service.Stop();
            try
            {
                this.form.Show();

                // GetStations turns a failed download into an empty model, so the genre menu
                // exists but has no items.
                Assert.Empty(this.Genre("Top 20 - UK").DropDownItems);
                // Quit is still last, so the fixed entries are added even when every request
                // fails.
                Assert.Equal("Quit", this.Menu.Items[this.Menu.Items.Count - 1].Text);
            }
            finally
            {
                this.service.Start();
            }
        }

        [Fact]
        public void RegisterSendsDetailsAndShowsServiceAnswer()
        {
            this.form.Show();
            Click(this.Item("Register"));
            // Single fails if no Register form, or more than one, is open.
            Form register = Application.OpenForms.Cast<Form>().Single(open => open is Register);
            register.Controls["nameTextBox"].Text = "Ada Lovelace";
            register.Controls["emailTextBox"].Text = "ada@example.com";

            // The helper closes the message box from a timer, because MessageBox.Show would
            // otherwise block this call.
            string message = PressAndReadMessage((Button)register.Controls["registerButton"]);

            // The body is URL-encoded form data: a space becomes + and @ becomes %40. Post appends
            // user after name and email.
            Assert.True(this.service.WaitFor("POST register name=Ada+Lovelace&email=ada%40example.com&user="));
            Assert.Contains("refused", message);
            // Closing a form shown without ShowDialog disposes it.
            Assert.True(register.IsDisposed);
        }

        [Fact]
        public void AddRadioAddsStationToMyRadios()
        {
            this.form.Show();
            frmPlayer.IsActive = true;
            Field<ToolStripMenuItem>(this.form, "addRadioToolStripMenuItem").PerformClick();
            Form addRadio = Application.OpenForms.Cast<Form>().Single(open => open is AddRadio);
            addRadio.Controls["nameTextBox"].Text = "Harbour Waves";
            addRadio.Controls["streamUrlTextBox"].Text = "http://stream.example.com/harbour-waves";

            ((Button)addRadio.Controls["addButton"]).PerformClick();

            // The saved list is read back from the service. The string checks rely on Json.NET's
            // indented output, which puts a space after each colon.
            string mine = new WebClient().DownloadString(ConfigurationManager.AppSettings["ApiUrl"] + "stations/my");
            Assert.Contains("\"name\": \"Harbour Waves\"", mine);
            Assert.Contains("\"stream_url_v2\": \"http://stream.example.com/harbour-waves\"", mine);
            Assert.True(addRadio.IsDisposed);
        }

        [Fact]
        public void EmptyBoxIsAnsweredAndNothingSent()
        {
            // These forms are created directly, not from the menu, and only one box of each is
            // filled.
            var register = new Register();
            register.Show();
            register.Controls["nameTextBox"].Text = "Ada Lovelace";
            var addRadio = new AddRadio();
            addRadio.Show();
            addRadio.Controls["nameTextBox"].Text = "Harbour Waves";

            Assert.Contains("name and email", PressAndReadMessage((Button)register.Controls["registerButton"]));
            Assert.Contains("name and stream URL", PressAndReadMessage((Button)addRadio.Controls["addButton"]));
            // Any POST would match here, so this checks that neither form sent anything.
            Assert.False(this.service.WaitFor("POST"));
            // Both forms must stay open so that the user can fill in the empty box.
            Assert.False(register.IsDisposed || addRadio.IsDisposed);
        }

        [Fact]
        public void QuitSavesStationThatNextStartOffers()
        {
            // Quit ends the message loop, so the form runs under Application.Run on its own
            // thread, as Program runs it.
            Assert.True(RunUntilQuit(this.form, () =>
            {
                frmPlayer.IsActive = true;
                Click(this.Genre("News").DropDownItems[2]);
            }));

            RegistryKey key = Registry.CurrentUser.OpenSubKey(Key);
            Assert.Equal("Town Crier", key.GetValue("LastRadioStation"));
            Assert.Equal("http://stream.example.com/town-crier", key.GetValue("LastStreamingUrl"));
            // A second form reading the same key stands for the next start and must offer the
            // saved station as Items[0].
            var next = new frmPlayer();
            next.Show();
            ToolStripItem play = Field<ContextMenuStrip>(next, "contextMenuStrip1").Items[0];
            Assert.True(play.Available);
            Assert.Equal("Play Town Crier", play.Text);
            // Set after Show again, because this form's users reply resets IsActive too.
            frmPlayer.IsActive = true;
            Click(play);
            Assert.Equal("http://stream.example.com/town-crier", Field<WindowsMediaPlayer>(next, "player").URL);
            next.Dispose();
        }

        [Fact]
        public void QuitWithNoStationTracksStopAndExits()
        {
            Assert.True(RunUntilQuit(this.form, () => { }));

            Assert.Equal(WMPPlayState.wmppsStopped, this.Player.playState);
            Assert.True(this.service.WaitFor("POST track state=Stop"));
            // No station was picked, so Quit writes no key and the key deleted in the constructor
            // stays absent.
            Assert.Null(Registry.CurrentUser.OpenSubKey(Key));
        }

        /// <summary>
        ///     Runs the form as Program does, on a thread of its own, and clicks Quit after the steps
        /// </summary>
        /// <returns>Returns whether the program then ended</returns>
        private static bool RunUntilQuit(frmPlayer player, Action steps)
        {
            var thread = new Thread(() =>
            {
                // A WinForms Timer ticks on the message loop of the thread that started it, so the
                // steps run on the form's UI thread about 200 ms after Application.Run begins.
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (sender, e) =>
                {
                    // The timer is stopped first so that the steps and Quit run only once.
                    timer.Stop();
                    steps();
                    ContextMenuStrip menu = Field<ContextMenuStrip>(player, "contextMenuStrip1");
                    // The last item is Quit, as LoadRegistersUserAndFillsGenresFromService checks.
                    Click(menu.Items[menu.Items.Count - 1]);
                };
                timer.Start();
                Application.Run(player);
            });
            thread.Start();
            // Waits at most 15 seconds. False means the loop never ended, so Quit did not exit.
            return thread.Join(15000);
        }

        /// <summary>
        ///     Presses the button and closes the message box it shows
        /// </summary>
        /// <returns>Returns the message</returns>
        private static string PressAndReadMessage(Button button)
        {
            string message = null;
            // The modal box pumps the caller's message loop, so this timer still ticks while
            // PerformClick is inside MessageBox.Show.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                // MessageBoxForm and msgbox_text are private type and field names of the WinForms
                // implementation these tests run on.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(open => open.GetType().Name == "MessageBoxForm").ToList())
                {
                    // The timer stops only once a box is found. Until then it keeps polling every
                    // 200 ms.
                    timer.Stop();
                    message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    box.Close();
                }
            };
            timer.Start();
            button.PerformClick();
            // The timer fills message before the modal box returns, so the text is ready here. It
            // stays null if no box appeared.
            return message;
        }

        /// <summary>
        ///     Clicks a menu item as the mouse does: the strip's ItemClicked, then the item's Click
        /// </summary>
        private static void Click(ToolStripItem item)
        {
            // OnItemClicked is protected, so it is invoked by reflection on the owning strip. The
            // strip's ItemClicked handlers see the item before the item's own Click runs.
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item.Owner, new object[] { new ToolStripItemClickedEventArgs(item) });
            item.PerformClick();
        }

        /// <summary>
        ///     Texts of the balloon tips shown so far
        /// </summary>
        private static string[] Balloons()
        {
            // Balloon tips appear as open forms of the private type BalloonWindow, and each form's
            // Text is the tip's text.
            return Application.OpenForms.Cast<Form>().Where(open => open.GetType().Name == "BalloonWindow").Select(open => open.Text).ToArray();
        }

        private static T Field<T>(object owner, string name)
        {
            // A wrong name makes GetField return null, and GetValue then throws a
            // NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private ToolStripMenuItem Genre(string caption)
        {
            // The cast fails if the caption belongs to an item that is not a ToolStripMenuItem.
            return (ToolStripMenuItem)this.Item(caption);
        }

        private ToolStripItem Item(string caption)
        {
            // The caption must match exactly one top-level item of the menu.
            return this.Menu.Items.Cast<ToolStripItem>().Single(item => item.Text == caption);
        }
    }
}
