namespace RadioPlayer
{
    using System;
    using System.Windows.Forms;
    using Forms;

    /// <summary>
    ///     Program start
    /// </summary>
    public static class Program
    {
        /// <summary>
        ///     Runs the tray player
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.Run(new frmPlayer());
        }
    }
}
