// Stand-in for Windows Media Player: no audio. It keeps the URL and the play state, raises
// PlayStateChange and writes what it plays or stops on the console.
namespace WMPLib
{
    using System;

    /// <summary>
    ///     Handler of a play state change
    /// </summary>
    /// <param name="NewState">New play state</param>
    public delegate void PlayStateChangeHandler(int NewState);

    /// <summary>
    ///     Play states that the player reports
    /// </summary>
    public enum WMPPlayState
    {
        wmppsUndefined,
        wmppsStopped,
        wmppsBuffering,
        wmppsWaiting,
        wmppsTransitioning,
        wmppsPlaying,
        wmppsReady,
        wmppsReconnecting
    }

    /// <summary>
    ///     Media player that plays one URL at a time
    /// </summary>
    public class WindowsMediaPlayer
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="WindowsMediaPlayer"/> class.
        /// </summary>
        public WindowsMediaPlayer()
        {
            this.controls = new PlayerControls(this);
        }

        /// <summary>
        ///     Raised after each change of playState
        /// </summary>
        public event PlayStateChangeHandler PlayStateChange;

        /// <summary>
        ///     Media to play
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        ///     Current play state
        /// </summary>
        public WMPPlayState playState { get; private set; }

        /// <summary>
        ///     Play and stop controls
        /// </summary>
        public PlayerControls controls { get; private set; }

        /// <summary>
        ///     Moves to a new play state and reports it
        /// </summary>
        /// <param name="state">New play state</param>
        internal void ChangeState(WMPPlayState state)
        {
            this.playState = state;
            if (this.PlayStateChange != null)
            {
                this.PlayStateChange((int)state);
            }
        }
    }

    /// <summary>
    ///     Play and stop controls of a player
    /// </summary>
    public class PlayerControls
    {
        /// <summary>
        ///     Player that these controls drive
        /// </summary>
        private readonly WindowsMediaPlayer player;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PlayerControls"/> class.
        /// </summary>
        /// <param name="player">Player that these controls drive</param>
        internal PlayerControls(WindowsMediaPlayer player)
        {
            this.player = player;
        }

        /// <summary>
        ///     Starts playing the player's URL
        /// </summary>
        public void play()
        {
            Console.WriteLine("Playing " + this.player.URL);
            this.player.ChangeState(WMPPlayState.wmppsTransitioning);
            this.player.ChangeState(WMPPlayState.wmppsPlaying);
        }

        /// <summary>
        ///     Stops playing
        /// </summary>
        public void stop()
        {
            Console.WriteLine("Stopped " + this.player.URL);
            this.player.ChangeState(WMPPlayState.wmppsStopped);
        }
    }
}
