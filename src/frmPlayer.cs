/*
 * Runs a tray-based internet radio player: a minimized form kept out of the taskbar, whose notify
 * icon's context menu lists stations by genre and drives a WindowsMediaPlayer object. On load it
 * restores the last station from the current user's registry, fills each genre submenu from
 * RadioStationData, and appends Register, Help, About and Quit items after the genre items.
 * Picking a station looks up its stream URL by name, plays it, swaps the Play and Stop menu items
 * and reports the play to RadioStationData. The static IsActive and OnTrial flags, or
 * IsTestEnvironment, gate each play in the shown handlers, and when none holds the warning clip
 * plays instead. Quit saves the station and URL back to the registry and ends the message loop,
 * since a user close only hides the form.
 */
namespace RadioPlayer.Forms
{
    #region Using statemnets
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Windows.Forms;
    using AxWMPLib;
    using DataAccess;
    using Microsoft.Win32;
    using Models;
    using WMPLib;

    #endregion

    /// <summary>
    ///     Form used to play radio
    /// </summary>
    public class frmPlayer : Form
    {
        /// <summary>
        ///     Check user is active
        /// </summary>
        public static bool IsActive = false;

        /// <summary>
        ///     Check user is on trial period
        /// </summary>
        public static bool OnTrial = false;

        /// <summary>
        ///     Warning message url
        /// </summary>
        private static string warningmessage = @"http://www.norvavel.example/public/assets/audio/warning.mp3";

        /// <summary>
        ///     Welcome message url
        /// </summary>
        private static string welcomemessage = @"http://www.norvavel.example/public/assets/audio/welcome.mp3";

        /// <summary>
        ///     Currently playing radio station
        /// </summary>
        private string CurrentRadioStation;

        /// <summary>
        ///     Window media player object
        /// </summary>
        private WindowsMediaPlayer player;

        /// <summary>
        /// Radio station CRUD class
        /// </summary>
        private RadioStationData objRadioStationData;

        /// <summary>
        /// File path
        /// </summary>
        private string path;

        /// <summary>
        ///     Currently streaming url
        /// </summary>
        private string CurrentStreamingUrl;

        /// <summary>
        ///     Check Test enviorenment
        /// </summary>
        private bool IsTestEnvironment;

        /// <summary>
        ///     Designer components container
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Tray icon that carries the context menu and shows the balloon tips for play-state
        /// changes; it is created in the components container, so disposing the form removes it
        /// from the tray.
        /// </summary>
        private NotifyIcon notifyIcon1;
        /// <summary>
        /// Item order matters: index 0 is the Play item, index 1 the Stop item, and frmPlayer_Load
        /// starts its genre scan at index 2, which skips them. Items added in Load go after the
        /// designer's trailing separator.
        /// </summary>
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem stopPlayingToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem sportsToolStripMenuItem;
        private ToolStripMenuItem newsToolStripMenuItem;
        private ToolStripMenuItem jazzToolStripMenuItem;
        private ToolStripMenuItem rockToolStripMenuItem;
        private ToolStripMenuItem decadesToolStripMenuItem;
        private ToolStripMenuItem danceToolStripMenuItem;
        private ToolStripMenuItem top20ToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Docked media player control with a state loaded from resources; the playback in this
        /// class goes through the separate player field, not through this control.
        /// </summary>
        private AxWindowsMediaPlayer axWindowsMediaPlayer1;
        /// <summary>
        /// Hidden until there is a station to resume, either from the registry at load or after
        /// Stop; its text then carries the station name.
        /// </summary>
        private ToolStripMenuItem toolStripMenuItemPlay;
        /// <summary>
        /// Parent of Add Radios; InitializeComponent sets it hidden.
        /// </summary>
        private ToolStripMenuItem myRadiosToolStripMenuItem;
        private ToolStripMenuItem addRadioToolStripMenuItem;

        /// <summary>
        ///     Initializes a new instance of the <see cref="frmPlayer"/> class and plays the welcome message
        /// </summary>
        public frmPlayer()
        {
            // Controls are built first, so notifyIcon1 and the menu items exist before any handler
            // wired below can run and touch them.
            this.InitializeComponent();
            this.objRadioStationData = new RadioStationData();
            this.player = new WindowsMediaPlayer();
            // Subscribed before the URL is set so that state changes from the welcome clip also
            // reach the handler, which filters them out by URL.
            this.player.PlayStateChange += this.player_PlayStateChange;
            // The welcome clip plays on startup whatever the user's status; the same player object
            // is reused later for stations and the warning clip.
            this.player.URL = welcomemessage;
            this.player.controls.play();
        }

        /// <summary>
        /// Timer elapsed handler to track notification
        /// </summary>
        /// <param name="source">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void CheckNotification(object source, System.Timers.ElapsedEventArgs e)
        {
           
        }

        /// <summary>
        /// Windows media player play state cahnge
        /// </summary>
        /// <param name="NewState">New play state</param>
        private void player_PlayStateChange(int NewState)
        {
            // Balloons are only for radio streams; while the welcome or warning clip is the
            // current URL, every state change is ignored. The state is read from player.playState
            // rather than from the argument.
            if (this.player.URL != welcomemessage && this.player.URL != warningmessage)
            {
                // Buffering can repeat many times during a stream, so it produces no balloon.
                // States not listed in this chain, such as paused, also show nothing.
                if (this.player.playState == WMPPlayState.wmppsBuffering)
                {
                    // Do Nothing
                }
                else
                if (this.player.playState == WMPPlayState.wmppsReconnecting)
                {
                    // The first argument is the timeout in milliseconds. CurrentRadioStation is
                    // the name last chosen or restored, so it can be null before any station has
                    // been picked.
                    this.notifyIcon1.ShowBalloonTip(5, "Norvavel", "Reconnecting to " + this.CurrentRadioStation, ToolTipIcon.Info);
                }
                else
                if (this.player.playState == WMPPlayState.wmppsWaiting)
                {
                    this.notifyIcon1.ShowBalloonTip(5, "Norvavel", "Waiting for " + this.CurrentRadioStation, ToolTipIcon.Info);
                }
                else
                if (this.player.playState == WMPPlayState.wmppsPlaying)
                {
                    // With the URL filter above, this tip follows a station pick from a genre
                    // submenu or the Play item.
                    this.notifyIcon1.ShowBalloonTip(5, "Norvavel", "Playing " + this.CurrentRadioStation, ToolTipIcon.Info);
                }
                else
                if (this.player.playState == WMPPlayState.wmppsReady)
                {
                    this.notifyIcon1.ShowBalloonTip(5, "Norvavel", "Ready to play " + this.CurrentRadioStation, ToolTipIcon.Info);
                }
                else
                if (this.player.playState == WMPPlayState.wmppsStopped)
                {
                    // Both the Stop item and Quit call controls.stop, so either can bring the
                    // player into this state.
                    this.notifyIcon1.ShowBalloonTip(5, "Norvavel", "Stopped Playing " + this.CurrentRadioStation, ToolTipIcon.Info);
                }
                else
                if (this.player.playState == WMPPlayState.wmppsTransitioning)
                {
                    this.notifyIcon1.ShowBalloonTip(5, "Norvavel", "Loading " + this.CurrentRadioStation, ToolTipIcon.Info);
                }
                else
                if (this.player.playState == WMPPlayState.wmppsUndefined)
                {
                    // An undefined state is reported to the user as the stream being unavailable.
                    this.notifyIcon1.ShowBalloonTip(5, "Norvavel", "Streaming for " + this.CurrentRadioStation + " is not available for now.", ToolTipIcon.Info);
                }
            }
        }

        #region Load events

        /// <summary>
        ///     When form load hide the play and stop menu items
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void frmPlayer_Load(object sender, EventArgs e)
        {
            // Both items start hidden; the registry block below may show Play again if a previous
            // station was saved.
            this.toolStripMenuItemPlay.Visible = false;
            this.stopPlayingToolStripMenuItem.Visible = false;

            // Register user in administration.
            this.objRadioStationData.RegisterUser();
            #region Track Music Played
            // Opened writable; OpenSubKey returns null when the key does not exist, as on a first
            // run, and then nothing is restored.
            RegistryKey RegKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Pelraria\\Norvavel", true);
            if (RegKey != null)
            {
                // The station name decides whether anything is restored; GetValue returns null
                // when the value is missing.
                Object o = RegKey.GetValue("LastRadioStation");
                if (o != null)
                {
                    this.CurrentRadioStation = Convert.ToString(o);
                    // Convert.ToString turns a missing value into an empty string, so
                    // CurrentStreamingUrl is non-null once a station name was found, even if its
                    // URL was never saved.
                    this.CurrentStreamingUrl = Convert.ToString(RegKey.GetValue("LastStreamingUrl"));
                    // Shows Play with the restored name, for example a saved name Alpha gives the
                    // text Play Alpha; nothing starts until the user clicks it.
                    this.toolStripMenuItemPlay.Visible = true;
                    this.toolStripMenuItemPlay.Text = "Play " + this.CurrentRadioStation;
                }

                // Closed here because Quit opens the key again on its own when saving.
                RegKey.Close();
            }

            #endregion

            #region Filling radio menu dynamically
            // Each genre branch after Top 20 fills it with its own list.
            RadioStationsModel radiostation;

            // Looping through notifypopup context menu.
            for (int i = 2; i < this.contextMenuStrip1.Items.Count; i++)
            {
                // Fill Top 20-Uk station menu
                if (this.contextMenuStrip1.Items[i].GetType() == typeof(ToolStripMenuItem) &&
                    this.contextMenuStrip1.Items[i].Text == "Top 20 - UK")
                {
                    // Each genre is matched by the exact menu text, so renaming a menu item in the
                    // designer stops its submenu being filled. The foreach evaluates
                    // GetTop20Station once per matching menu item.
                    foreach (RadioDetails item in this.objRadioStationData.GetTop20Station().RadioList)
                    {
                        // The exact type check above excludes separators, so this cast always
                        // yields a menu item here.
                        var SubMenuStrip1 = this.contextMenuStrip1.Items[i] as ToolStripMenuItem;
                        // Each station becomes a drop-down item whose text is the station name;
                        // its click handler receives that item as sender and turns it back into
                        // the name to find the stream URL.
                        SubMenuStrip1.DropDownItems.Add(item.name, null, this.contextTop20Strip1_ItemClicked);
                    }
                }
                else 
            
                // Fill rock station menu
                if (this.contextMenuStrip1.Items[i].GetType() == typeof(ToolStripMenuItem) &&
                    this.contextMenuStrip1.Items[i].Text == "Rock")
                {
                    // Same pattern as Top 20: one fetch per genre, then one drop-down item per
                    // station wired to the Rock handler.
                    radiostation = this.objRadioStationData.GetRockStation();
                    foreach (RadioDetails item in radiostation.RadioList)
                    {
                        var SubMenuStrip1 = this.contextMenuStrip1.Items[i] as ToolStripMenuItem;
                        SubMenuStrip1.DropDownItems.Add(item.name, null, this.contextRockSubMenuStrip1_ItemClicked);
                    }
                }
                else 
            
                // Fill Sports station menu
                if (this.contextMenuStrip1.Items[i].GetType() == typeof(ToolStripMenuItem) &&
                    this.contextMenuStrip1.Items[i].Text == "Sports")
                {
                    // Sports items are wired to the Sports handler, which looks the name up in a
                    // freshly fetched sports list.
                    radiostation = this.objRadioStationData.GetSportsStation();
                    foreach (RadioDetails item in radiostation.RadioList)
                    {
                        var SubMenuStrip1 = this.contextMenuStrip1.Items[i] as ToolStripMenuItem;
                        SubMenuStrip1.DropDownItems.Add(item.name, null, this.contextSportsSubMenuStrip1_ItemClicked);
                    }
                }
                else
            
                // Fill News station menu
                if (this.contextMenuStrip1.Items[i].GetType() == typeof(ToolStripMenuItem) &&
                    this.contextMenuStrip1.Items[i].Text == "News")
                {
                    // A station appearing in two genres gets one item in each, and each item
                    // resolves against its own genre's list.
                    radiostation = this.objRadioStationData.GetNewsStation();
                    foreach (RadioDetails item in radiostation.RadioList)
                    {
                        var SubMenuStrip1 = this.contextMenuStrip1.Items[i] as ToolStripMenuItem;
                        SubMenuStrip1.DropDownItems.Add(item.name, null, this.contextNewsSubMenuStrip1_ItemClicked);
                    }
                }
                else
            
                // Fill Jazz station menu
                if (this.contextMenuStrip1.Items[i].GetType() == typeof(ToolStripMenuItem) &&
                    this.contextMenuStrip1.Items[i].Text == "Jazz")
                {
                    radiostation = this.objRadioStationData.GetJazzStation();
                    foreach (RadioDetails item in radiostation.RadioList)
                    {
                        var SubMenuStrip1 = this.contextMenuStrip1.Items[i] as ToolStripMenuItem;
                        SubMenuStrip1.DropDownItems.Add(item.name, null, this.contextJazzSubMenuStrip1_ItemClicked);
                    }
                }
                else
            
                // Fill Dance station menu
                if (this.contextMenuStrip1.Items[i].GetType() == typeof(ToolStripMenuItem) &&
                    this.contextMenuStrip1.Items[i].Text == "Dance")
                {
                    radiostation = this.objRadioStationData.GetDanceStation();
                    foreach (RadioDetails item in radiostation.RadioList)
                    {
                        var SubMenuStrip1 = this.contextMenuStrip1.Items[i] as ToolStripMenuItem;
                        SubMenuStrip1.DropDownItems.Add(item.name, null, this.contextDanceSubMenuStrip1_ItemClicked);
                    }
                }
                else
            
                // Fill Decades station menu
                if (this.contextMenuStrip1.Items[i].GetType() == typeof(ToolStripMenuItem) &&
                    this.contextMenuStrip1.Items[i].Text == "Decades")
                {
                    // Decades is the last genre checked; items with no matching text, such as My
                    // Radios, are left as they are.
                    radiostation = this.objRadioStationData.GetDecadesStation();
                    foreach (RadioDetails item in radiostation.RadioList)
                    {
                        var SubMenuStrip1 = this.contextMenuStrip1.Items[i] as ToolStripMenuItem;
                        SubMenuStrip1.DropDownItems.Add(item.name, null, this.contextDecadesSubMenuStrip1_ItemClicked);
                    }
                }
            }

            // Check active user or on trail user
            // Add register  menu(Used to regiser user)
            if (!IsActive || OnTrial)
            {
                // IsActive and OnTrial are read once here, so a change to them after load neither
                // adds nor removes Register.
                this.contextMenuStrip1.Items.Add("Register");
            }

            #endregion

            // Add contextmenu items
            this.contextMenuStrip1.Items.Add("Help me");
            // These items are appended after the genre loop, so the loop never scans them; their
            // order gives Help me, About, Quit at the bottom of the menu.
            this.contextMenuStrip1.Items.Add("About Norvavel");
            this.contextMenuStrip1.Items.Add("Quit");

            // ItemClicked fires only for top-level items; station clicks in the submenus go to the
            // genre handlers. Top-level clicks such as Play or a genre header match no text below
            // and do nothing there.
            this.contextMenuStrip1.ItemClicked += this.contextMenuStrip1_ItemClicked;          

        }

        #endregion

        #region Notify context menu events

        /// <summary>
        /// Rock sub menu item click event
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void contextRockSubMenuStrip1_ItemClicked(object sender, EventArgs e)
        {
            // Each station handler shares this gate: an active or trial user, or the test
            // environment, may play; anyone else hears the warning clip.
            if (IsActive || OnTrial || IsTestEnvironment)
            {
                // Set current radio station
                this.CurrentRadioStation = Convert.ToString(sender);

                // Get url from station list and assign it to media player control
                RadioStationData data = new RadioStationData();
                // A new RadioStationData instance fetches the rock list again on each click rather
                // than reusing the list that filled the menu.
                RadioStationsModel model = data.GetRockStation();
                // Converting the sender gives the clicked item's text, which is the station name.
                // With duplicate names the first match in the list supplies the URL.
                if (model.RadioList.Any(w => w.name == Convert.ToString(sender)))
                {
                    this.player.URL = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                            .FirstOrDefault()
                            .stream_url_v2;
                    this.CurrentStreamingUrl = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                        .FirstOrDefault()
                        .stream_url_v2;
                }
                // Play is called whether or not a name matched; with no match the player keeps
                // whatever URL it had, while the station name and menu text already show the new
                // choice.
                this.player.controls.play();
                // The tray tooltip shows the name, and the Stop item takes the name while Play is
                // hidden, so only one of the two is offered at a time.
                this.notifyIcon1.Text = "Playing " + Convert.ToString(sender);
                this.stopPlayingToolStripMenuItem.Visible = true;
                this.stopPlayingToolStripMenuItem.Text = "Stop playing " + Convert.ToString(sender);
                this.toolStripMenuItemPlay.Visible = false;
                // Reports the play through the new instance; Stop and Quit report through
                // objRadioStationData instead.
                data.TrackApplication(PlayerState.Play);
            }
            else
            {
                // The warning clip is filtered out by player_PlayStateChange, so it plays without
                // any balloon tip.
                this.player.URL = warningmessage;
                this.player.controls.play();
            }
        }

        /// <summary>
        /// Sports sub menu item click event
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void contextSportsSubMenuStrip1_ItemClicked(object sender, EventArgs e)
        {
            // Same flow as the Rock handler, resolving the name against the sports list.
            if (IsActive || OnTrial || IsTestEnvironment)
            {
                // Set current radio station
                this.CurrentRadioStation = Convert.ToString(sender);

                // Get url from station list and assign it to media player control
                RadioStationData data = new RadioStationData();
                RadioStationsModel model = data.GetSportsStation();
                if (model.RadioList.Any(w => w.name == Convert.ToString(sender)))
                {
                    this.player.URL = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                            .FirstOrDefault()
                            .stream_url_v2;
                    this.CurrentStreamingUrl = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                        .FirstOrDefault()
                        .stream_url_v2;
                }

                this.player.controls.play();
                this.notifyIcon1.Text = "Playing " + Convert.ToString(sender);
                this.stopPlayingToolStripMenuItem.Visible = true;
                this.stopPlayingToolStripMenuItem.Text = "Stop playing " + Convert.ToString(sender);
                this.toolStripMenuItemPlay.Visible = false;
                data.TrackApplication(PlayerState.Play);
            }
            else
            {
                this.player.URL = warningmessage;
                this.player.controls.play();
            }
        }

        /// <summary>
        /// News sub menu item click
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void contextNewsSubMenuStrip1_ItemClicked(object sender, EventArgs e)
        {
            if (IsActive || OnTrial || IsTestEnvironment)
            {
                // Set current radio station
                this.CurrentRadioStation = Convert.ToString(sender);

                // Get url from station list and assign it to media player control
                RadioStationData data = new RadioStationData();
                // Same flow as the Rock handler, resolving the name against the news list.
                RadioStationsModel model = data.GetNewsStation();
                if (model.RadioList.Any(w => w.name == Convert.ToString(sender)))
                {
                    this.player.URL = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                                        .FirstOrDefault()
                                        .stream_url_v2;
                    this.CurrentStreamingUrl = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                        .FirstOrDefault()
                        .stream_url_v2;
                }

                this.player.controls.play();
                this.notifyIcon1.Text = "Playing " + Convert.ToString(sender);
                this.stopPlayingToolStripMenuItem.Visible = true;
                this.stopPlayingToolStripMenuItem.Text = "Stop playing " + Convert.ToString(sender);
                this.toolStripMenuItemPlay.Visible = false;
                data.TrackApplication(PlayerState.Play);
            }
            else
            {
                this.player.URL = warningmessage;
                this.player.controls.play();
            }
        }

        /// <summary>
        /// Jazz sub menu item click
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void contextJazzSubMenuStrip1_ItemClicked(object sender, EventArgs e)
        {
            if (IsActive || OnTrial || IsTestEnvironment)
            {
                // Set current radio station
                this.CurrentRadioStation = Convert.ToString(sender);

                // Get url from station list and assign it to media player control
                RadioStationData data = new RadioStationData();
                // Same flow as the Rock handler, resolving the name against the jazz list.
                RadioStationsModel model = data.GetJazzStation();
                if (model.RadioList.Any(w => w.name == Convert.ToString(sender)))
                {
                    this.player.URL = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                            .FirstOrDefault()
                            .stream_url_v2;
                    this.CurrentStreamingUrl = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                        .FirstOrDefault()
                        .stream_url_v2;
                }

                this.player.controls.play();
                this.notifyIcon1.Text = "Playing " + Convert.ToString(sender);
                this.stopPlayingToolStripMenuItem.Visible = true;
                this.stopPlayingToolStripMenuItem.Text = "Stop playing " + Convert.ToString(sender);
                this.toolStripMenuItemPlay.Visible = false;
                data.TrackApplication(PlayerState.Play);
            }
            else
            {
                this.player.URL = warningmessage;
                this.player.controls.play();
            }
        }

        /// <summary>
        /// Dance sub menu item click
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void contextDanceSubMenuStrip1_ItemClicked(object sender, EventArgs e)
        {
            if (IsActive || OnTrial || IsTestEnvironment)
            {
                // Set current radio station
                this.CurrentRadioStation = Convert.ToString(sender);

                // Get url from station list and assign it to media player control
                RadioStationData data = new RadioStationData();
                // Same flow as the Rock handler, resolving the name against the dance list.
                RadioStationsModel model = data.GetDanceStation();
                if (model.RadioList.Any(w => w.name == Convert.ToString(sender)))
                {
                    this.player.URL = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                            .FirstOrDefault()
                            .stream_url_v2;
                    this.CurrentStreamingUrl = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                        .FirstOrDefault()
                        .stream_url_v2;
                }

                this.player.controls.play();
                this.notifyIcon1.Text = "Playing " + Convert.ToString(sender);
                this.stopPlayingToolStripMenuItem.Visible = true;
                this.stopPlayingToolStripMenuItem.Text = "Stop playing " + Convert.ToString(sender);
                this.toolStripMenuItemPlay.Visible = false;
                data.TrackApplication(PlayerState.Play);
            }
            else
            {
                this.player.URL = warningmessage;
                this.player.controls.play();
            }

        }

        /// <summary>
        /// Decades sub menu item click
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void contextDecadesSubMenuStrip1_ItemClicked(object sender, EventArgs e)
        {
            if (IsActive || OnTrial || IsTestEnvironment)
            {
                // Set current radio station
                this.CurrentRadioStation = Convert.ToString(sender);

                // Get url from station list and assign it to media player control
                RadioStationData data = new RadioStationData();
                // Same flow as the Rock handler, resolving the name against the decades list.
                RadioStationsModel model = data.GetDecadesStation();
                if (model.RadioList.Any(w => w.name == Convert.ToString(sender)))
                {
                    this.player.URL = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                            .FirstOrDefault()
                            .stream_url_v2;
                    this.CurrentStreamingUrl = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                        .FirstOrDefault()
                        .stream_url_v2;
                }
                this.player.controls.play();
                this.notifyIcon1.Text = "Playing " + Convert.ToString(sender);
                this.stopPlayingToolStripMenuItem.Visible = true;
                this.stopPlayingToolStripMenuItem.Text = "Stop playing " + Convert.ToString(sender);
                this.toolStripMenuItemPlay.Visible = false;
                data.TrackApplication(PlayerState.Play);
            }
            else
            {
                this.player.URL = warningmessage;
                this.player.controls.play();
            }
        }

        /// <summary>
        /// Top 20 sub menu item click
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void contextTop20Strip1_ItemClicked(object sender, EventArgs e)
        {
            if (IsActive || OnTrial || IsTestEnvironment)
            {
                // Set current radio station
                this.CurrentRadioStation = Convert.ToString(sender);

                // Get url from station list and assign it to media player control
                RadioStationData data = new RadioStationData();
                // Same flow as the Rock handler, resolving the name against the Top 20 list that
                // also filled the Top 20 submenu.
                RadioStationsModel model = data.GetTop20Station();
                if (model.RadioList.Any(w => w.name == Convert.ToString(sender)))
                {
                    this.player.URL = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                            .FirstOrDefault()
                            .stream_url_v2;
                    this.CurrentStreamingUrl = model.RadioList.Where(w => w.name == Convert.ToString(sender))
                        .FirstOrDefault()
                        .stream_url_v2;
                }

                this.player.controls.play();
                this.notifyIcon1.Text = "Playing " + Convert.ToString(sender);
                this.stopPlayingToolStripMenuItem.Visible = true;
                this.stopPlayingToolStripMenuItem.Text = "Stop playing " + Convert.ToString(sender);
                this.toolStripMenuItemPlay.Visible = false;
                data.TrackApplication(PlayerState.Play);
            }
            else
            {
                this.player.URL = warningmessage;
                this.player.controls.play();
            }
        }

        /// <summary>
        /// Main menu click event
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Items are told apart by their text, so these strings have to match the ones added in
            // frmPlayer_Load exactly.
            if (e.ClickedItem.Text == "Quit")
            {
                // Playback stops before anything is saved or reported.
                this.player.controls.stop();
                // With no station chosen or restored there is nothing to save, and SetValue throws
                // on a null value. A stream url is only ever set together with its station.
                if (this.CurrentStreamingUrl != null)
                {
                    // Opened writable so the current choice overwrites the last saved one.
                    RegistryKey RegKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Pelraria\\Norvavel",
                        true);
                    if (RegKey != null)
                    {
                        // Station and URL are saved as a pair and read back together by
                        // frmPlayer_Load.
                        RegKey.SetValue("LastRadioStation", this.CurrentRadioStation);
                        RegKey.SetValue("LastStreamingUrl", this.CurrentStreamingUrl);
                    }
                    else
                    {
                        // When the key is missing, as after a first run, CreateSubKey makes it so
                        // the next start can restore the choice.
                        RegKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Pelraria\\Norvavel");
                        RegKey.SetValue("LastRadioStation", this.CurrentRadioStation);
                        RegKey.SetValue("LastStreamingUrl", this.CurrentStreamingUrl);
                    }
                }

                // The stop is reported even when nothing was playing.
                this.objRadioStationData.TrackApplication(PlayerState.Stop);

                // ExitThread ends the message loop. This is the user's only way out, because closing
                // the form by the user is cancelled in frmPlayer_FormClosing.
                Application.ExitThread();
            }
            else if (e.ClickedItem.Text == "About Norvavel")
            {
                // Process.Start with a URL hands it to the system's default handler, usually the
                // browser.
                System.Diagnostics.Process.Start("http://www.norvavel.example");
            }
            else if (e.ClickedItem.Text == "Help me")
            {
                System.Diagnostics.Process.Start("http://www.norvavel.example/support");
            }
            else if (e.ClickedItem.Text == "Register")
            {
                // This form is hidden rather than closed, so its player and tray icon stay alive
                // while Register is shown.
                Register frm = new Register();
                this.Hide();
                frm.Show();
            }
        }

        #endregion

        /// <summary>
        /// Download URL image
        /// </summary>
        /// <param name="_URL">URL to download</param>
        /// <returns>Returns image</returns>
        public Image DownloadImage(string _URL)
        {
            // Stays null unless the download and decoding both succeed.
            Image _tmpImage = null;
            WebResponse webResponse = null;

            // Any failure, from the request, the network or decoding non-image data, lands in the
            // catch and gives null.
            try
            {
                // Sets the Http web request
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(_URL);
                httpWebRequest.AllowWriteStreamBuffering = true;
                // The request sends a browser-style user agent and a referer header along with the
                // GET.
                httpWebRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1)";
                httpWebRequest.Referer = "http://www.norvavel.example/";
                // 20000 milliseconds, so GetResponse gives up after 20 seconds.
                httpWebRequest.Timeout = 20000;

                // Gets the web response
                webResponse = httpWebRequest.GetResponse();

                // Returns the response stream
                Stream _WebStream = webResponse.GetResponseStream();

                // Copies the stream data into memory, which the image needs open for its whole life,
                // so the response can be closed below
                var _ImageStream = new MemoryStream();
                _WebStream.CopyTo(_ImageStream);

                // Loads the stream data to the image control
                _tmpImage = Image.FromStream(_ImageStream);

                // On success the response is closed once the bytes are in memory; the image keeps
                // reading from the memory stream.
                webResponse.Close();
            }
            catch (Exception _Exception)
            {
                // Null when the exception came from building the request or from GetResponse
                // itself.
                if (webResponse != null)
                {
                    webResponse.Close();
                }

                // The failure is only written to the console; callers get null and must check for
                // it.
                Console.WriteLine("Exception caught in process: {0}", _Exception.ToString());
                return null;
            }

            return _tmpImage;
        }

        #region Form events

        /// <summary>
        /// Form move
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void frmPlayer_Move(object sender, EventArgs e)
        {
            // Runs on every move but acts only when the window is minimized, hiding it so it lives
            // in the tray only.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Hide();
                this.notifyIcon1.ShowBalloonTip(
                    5,
                    "Radios Desk Warning",
                    "Click here(Radios Desk taskbar icon) with your RIGHT  button of your mouse to start listing UK Radios.",
                    ToolTipIcon.Info);
            }
        }

        /// <summary>
        /// Form closing event
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes event args instance</param>
        private void frmPlayer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close for any other reason than the user's, such as Windows shutting down, goes ahead.
            if (e.CloseReason != CloseReason.UserClosing)
            {
                return;
            }

            // Cancelling keeps the form and its player alive; hiding leaves the tray menu as the
            // way back and Quit as the way out.
            e.Cancel = true;
            this.Hide();
            this.notifyIcon1.ShowBalloonTip(
                5,
                "Radio Fun",
                "Click here(Radios Desk taskbar icon) with your RIGHT  button of your mouse to start listing UK Radios.",
                ToolTipIcon.Info);
        }

        #endregion

        /// <summary>
        /// Stop playing the radio station
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes event args instance</param>
        private void stopPlayingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Stop keeps CurrentStreamingUrl and CurrentRadioStation, so the Play item below can
            // resume the same station.
            this.player.controls.stop();
            this.stopPlayingToolStripMenuItem.Visible = false;
            // The text is reset though the item is hidden; the next play sets it again.
            this.stopPlayingToolStripMenuItem.Text = "Stop";
            this.toolStripMenuItemPlay.Visible = true;
            // With no station chosen or restored, the name is null and the text is just Play
            // followed by a space.
            this.toolStripMenuItemPlay.Text = "Play " + this.CurrentRadioStation;

            //track application
            this.objRadioStationData.TrackApplication(PlayerState.Stop);
        }

        /// <summary>
        /// Start to play the radio station
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes event args instance</param>
        private void toolStripMenuItemPlay_Click(object sender, EventArgs e)
        {
            // Check user is active or not
            if (IsActive || OnTrial || IsTestEnvironment)
            {
                // Plays the URL last chosen or restored from the registry; a restored name without
                // a saved URL gives an empty string here.
                this.player.URL = this.CurrentStreamingUrl;
                this.player.controls.play();
                this.toolStripMenuItemPlay.Visible = false;
                this.toolStripMenuItemPlay.Text = "Play";
                this.stopPlayingToolStripMenuItem.Visible = true;
                // The Stop text uses Stop and the name, whereas the station handlers write Stop
                // playing and the name.
                this.stopPlayingToolStripMenuItem.Text = "Stop " + this.CurrentRadioStation;

                // track application
                this.objRadioStationData.TrackApplication(PlayerState.Play);
            }
            else
            {
                // Show warning message
                this.player.URL = warningmessage;
                this.player.controls.play();
            }
        }

        /// <summary>
        /// Add Radio Menuitem Click
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void addRadioToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Check user is active or not
            if (IsActive || OnTrial || IsTestEnvironment)
            {
                // The add form is shown and this form hidden, as with Register, with the tray icon
                // left in place.
                AddRadio frmAddRadio = new AddRadio();
                this.Hide();
                frmAddRadio.Show();
            }
            else
            {
                // Show warning message
                this.player.URL = warningmessage;
                this.player.controls.play();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // The components container holds the tray icon and context menu, so disposing it
            // removes the icon from the tray.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            // The base call disposes the child controls, among them the docked media player
            // control.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize form controls
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmPlayer));
            this.notifyIcon1 = new NotifyIcon(this.components);
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.toolStripMenuItemPlay = new ToolStripMenuItem();
            this.stopPlayingToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.top20ToolStripMenuItem = new ToolStripMenuItem();
            this.myRadiosToolStripMenuItem = new ToolStripMenuItem();
            this.addRadioToolStripMenuItem = new ToolStripMenuItem();
            this.rockToolStripMenuItem = new ToolStripMenuItem();
            this.sportsToolStripMenuItem = new ToolStripMenuItem();
            this.newsToolStripMenuItem = new ToolStripMenuItem();
            this.jazzToolStripMenuItem = new ToolStripMenuItem();
            this.danceToolStripMenuItem = new ToolStripMenuItem();
            this.decadesToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.axWindowsMediaPlayer1 = new AxWindowsMediaPlayer();
            this.contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)this.axWindowsMediaPlayer1).BeginInit();
            this.SuspendLayout();

            // notifyIcon1
            this.notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
            this.notifyIcon1.BalloonTipText = "Norvavel is minimized to system tray.  Keep listening radio fun.";
            this.notifyIcon1.BalloonTipTitle = "Norvavel";
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = (Icon)resources.GetObject("notifyIcon1.Icon");
            this.notifyIcon1.Text = "Norvavel";
            this.notifyIcon1.Visible = true;

            // contextMenuStrip1
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[]
            {
                this.toolStripMenuItemPlay,
                this.stopPlayingToolStripMenuItem,
                this.toolStripSeparator1,
                this.top20ToolStripMenuItem,
                this.myRadiosToolStripMenuItem,
                this.rockToolStripMenuItem,
                this.sportsToolStripMenuItem,
                this.newsToolStripMenuItem,
                this.jazzToolStripMenuItem,
                this.danceToolStripMenuItem,
                this.decadesToolStripMenuItem,
                this.toolStripSeparator2
            });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(153, 258);

            // toolStripMenuItemPlay
            this.toolStripMenuItemPlay.Name = "toolStripMenuItemPlay";
            this.toolStripMenuItemPlay.Size = new Size(152, 22);
            this.toolStripMenuItemPlay.Text = "Play";
            this.toolStripMenuItemPlay.Click += this.toolStripMenuItemPlay_Click;

            // stopPlayingToolStripMenuItem
            this.stopPlayingToolStripMenuItem.Name = "stopPlayingToolStripMenuItem";
            this.stopPlayingToolStripMenuItem.Size = new Size(152, 22);
            this.stopPlayingToolStripMenuItem.Text = "Stop Playing";
            this.stopPlayingToolStripMenuItem.Click += this.stopPlayingToolStripMenuItem_Click;

            // toolStripSeparator1
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(149, 6);

            // top20ToolStripMenuItem
            this.top20ToolStripMenuItem.Name = "top20ToolStripMenuItem";
            this.top20ToolStripMenuItem.Size = new Size(152, 22);
            this.top20ToolStripMenuItem.Text = "Top 20 - UK";

            // myRadiosToolStripMenuItem
            this.myRadiosToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                this.addRadioToolStripMenuItem
            });
            this.myRadiosToolStripMenuItem.Name = "myRadiosToolStripMenuItem";
            this.myRadiosToolStripMenuItem.Size = new Size(152, 22);
            this.myRadiosToolStripMenuItem.Text = "My Radios";
            this.myRadiosToolStripMenuItem.Visible = false;

            // addRadioToolStripMenuItem
            this.addRadioToolStripMenuItem.Name = "addRadioToolStripMenuItem";
            this.addRadioToolStripMenuItem.Size = new Size(152, 22);
            this.addRadioToolStripMenuItem.Text = "Add Radios";
            this.addRadioToolStripMenuItem.Click += this.addRadioToolStripMenuItem_Click;

            // rockToolStripMenuItem
            this.rockToolStripMenuItem.Name = "rockToolStripMenuItem";
            this.rockToolStripMenuItem.Size = new Size(152, 22);
            this.rockToolStripMenuItem.Text = "Rock";

            // sportsToolStripMenuItem
            this.sportsToolStripMenuItem.Name = "sportsToolStripMenuItem";
            this.sportsToolStripMenuItem.Size = new Size(152, 22);
            this.sportsToolStripMenuItem.Text = "Sports";

            // newsToolStripMenuItem
            this.newsToolStripMenuItem.Name = "newsToolStripMenuItem";
            this.newsToolStripMenuItem.Size = new Size(152, 22);
            this.newsToolStripMenuItem.Text = "News";

            // jazzToolStripMenuItem
            this.jazzToolStripMenuItem.Name = "jazzToolStripMenuItem";
            this.jazzToolStripMenuItem.Size = new Size(152, 22);
            this.jazzToolStripMenuItem.Text = "Jazz";

            // danceToolStripMenuItem
            this.danceToolStripMenuItem.Name = "danceToolStripMenuItem";
            this.danceToolStripMenuItem.Size = new Size(152, 22);
            this.danceToolStripMenuItem.Text = "Dance";

            // decadesToolStripMenuItem
            this.decadesToolStripMenuItem.Name = "decadesToolStripMenuItem";
            this.decadesToolStripMenuItem.Size = new Size(152, 22);
            this.decadesToolStripMenuItem.Text = "Decades";

            // toolStripSeparator2
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(149, 6);

            // axWindowsMediaPlayer1
            this.axWindowsMediaPlayer1.Dock = DockStyle.Fill;
            this.axWindowsMediaPlayer1.Enabled = true;
            this.axWindowsMediaPlayer1.Location = new Point(0, 0);
            this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
            this.axWindowsMediaPlayer1.OcxState = (AxHost.State)resources.GetObject("axWindowsMediaPlayer1.OcxState");
            this.axWindowsMediaPlayer1.Size = new Size(383, 286);
            this.axWindowsMediaPlayer1.TabIndex = 0;

            // frmPlayer
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(383, 286);
            this.Controls.Add(this.axWindowsMediaPlayer1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "frmPlayer";
            this.ShowInTaskbar = false;
            this.Text = "Norvavel";
            this.WindowState = FormWindowState.Minimized;
            this.FormClosing += this.frmPlayer_FormClosing;
            this.Move += this.frmPlayer_Move;
            this.Load += this.frmPlayer_Load;
            this.contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)this.axWindowsMediaPlayer1).EndInit();
            this.ResumeLayout(false);
        }
    }
}
