// Stand-in for the Windows Media Player control: an empty control that shows nothing.
namespace AxWMPLib
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    ///     Media player control hosted on a form
    /// </summary>
    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        /// <summary>
        ///     Saved state of the control
        /// </summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>
        ///     Begins the initialization
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        ///     Ends the initialization
        /// </summary>
        public void EndInit()
        {
        }
    }
}
