namespace RadioPlayer.Models
{
    /// <summary>
    ///     Radio station
    /// </summary>
    public class RadioDetails
    {
        /// <summary>
        ///     Station name
        /// </summary>
        public string name { get; set; }

        /// <summary>
        ///     Stream url
        /// </summary>
        public string stream_url_v2 { get; set; }
    }
}
