namespace RadioPlayer.Models
{
    using System.Collections.Generic;

    /// <summary>
    ///     Radio stations of one genre
    /// </summary>
    public class RadioStationsModel
    {
        /// <summary>
        ///     Radio stations
        /// </summary>
        public List<RadioDetails> RadioList { get; set; } = new List<RadioDetails>();
    }
}
