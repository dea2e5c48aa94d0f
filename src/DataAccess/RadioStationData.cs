namespace RadioPlayer.DataAccess
{
    #region Using statements
    using System;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Net;
    using System.Text;
    using Forms;
    using Models;
    using Newtonsoft.Json;

    #endregion

    /// <summary>
    ///     Radio stations, users and tracking through the Norvavel web service
    /// </summary>
    public class RadioStationData
    {
        /// <summary>
        ///     Web service url
        /// </summary>
        private static readonly string ApiUrl = ConfigurationManager.AppSettings["ApiUrl"];

        /// <summary>
        ///     Get Top 20 - UK stations
        /// </summary>
        /// <returns>Returns the stations, empty when the service fails</returns>
        public RadioStationsModel GetTop20Station()
        {
            return this.GetStations("top20");
        }

        /// <summary>
        ///     Get rock stations
        /// </summary>
        /// <returns>Returns the stations, empty when the service fails</returns>
        public RadioStationsModel GetRockStation()
        {
            return this.GetStations("rock");
        }

        /// <summary>
        ///     Get sports stations
        /// </summary>
        /// <returns>Returns the stations, empty when the service fails</returns>
        public RadioStationsModel GetSportsStation()
        {
            return this.GetStations("sports");
        }

        /// <summary>
        ///     Get news stations
        /// </summary>
        /// <returns>Returns the stations, empty when the service fails</returns>
        public RadioStationsModel GetNewsStation()
        {
            return this.GetStations("news");
        }

        /// <summary>
        ///     Get jazz stations
        /// </summary>
        /// <returns>Returns the stations, empty when the service fails</returns>
        public RadioStationsModel GetJazzStation()
        {
            return this.GetStations("jazz");
        }

        /// <summary>
        ///     Get dance stations
        /// </summary>
        /// <returns>Returns the stations, empty when the service fails</returns>
        public RadioStationsModel GetDanceStation()
        {
            return this.GetStations("dance");
        }

        /// <summary>
        ///     Get decades stations
        /// </summary>
        /// <returns>Returns the stations, empty when the service fails</returns>
        public RadioStationsModel GetDecadesStation()
        {
            return this.GetStations("decades");
        }

        /// <summary>
        ///     Register the user and learn whether the user is active or on trial
        /// </summary>
        public void RegisterUser()
        {
            string status = this.Post("users", new NameValueCollection());
            if (status != null)
            {
                frmPlayer.IsActive = status == "active";
                frmPlayer.OnTrial = status == "trial";
            }
        }

        /// <summary>
        ///     Send the user's details to register the product
        /// </summary>
        /// <param name="name">User's name</param>
        /// <param name="email">User's email</param>
        /// <returns>Returns the service's answer, null when the service fails</returns>
        public string Register(string name, string email)
        {
            return this.Post("register", new NameValueCollection { { "name", name }, { "email", email } });
        }

        /// <summary>
        ///     Add a station to the user's own radios
        /// </summary>
        /// <param name="name">Station name</param>
        /// <param name="streamUrl">Stream url</param>
        public void AddStation(string name, string streamUrl)
        {
            this.Post("stations/my", new NameValueCollection { { "name", name }, { "stream_url_v2", streamUrl } });
        }

        /// <summary>
        ///     Track the player state
        /// </summary>
        /// <param name="state">Player state</param>
        public void TrackApplication(PlayerState state)
        {
            this.Post("track", new NameValueCollection { { "state", state.ToString() } });
        }

        /// <summary>
        ///     Get the stations of a genre
        /// </summary>
        /// <param name="genre">Genre in the service's url</param>
        /// <returns>Returns the stations, empty when the service fails</returns>
        private RadioStationsModel GetStations(string genre)
        {
            try
            {
                using (var client = new WebClient())
                {
                    return JsonConvert.DeserializeObject<RadioStationsModel>(client.DownloadString(ApiUrl + "stations/" + genre));
                }
            }
            catch (Exception _Exception)
            {
                Console.WriteLine("Exception caught in process: {0}", _Exception.ToString());
                return new RadioStationsModel();
            }
        }

        /// <summary>
        ///     Post form fields with the user's and the machine's names
        /// </summary>
        /// <param name="resource">Resource in the service's url</param>
        /// <param name="values">Form fields</param>
        /// <returns>Returns the service's answer, null when the service fails</returns>
        private string Post(string resource, NameValueCollection values)
        {
            try
            {
                values.Add("user", Environment.UserName);
                values.Add("machine", Environment.MachineName);
                using (var client = new WebClient())
                {
                    return Encoding.UTF8.GetString(client.UploadValues(ApiUrl + resource, values));
                }
            }
            catch (Exception _Exception)
            {
                Console.WriteLine("Exception caught in process: {0}", _Exception.ToString());
                return null;
            }
        }
    }
}
