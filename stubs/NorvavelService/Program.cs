// Stand-in for the Norvavel web service (the company's server): a small HttpListener program that
// serves the player's API at the ApiUrl setting, keeps what is posted in memory and writes one
// console line per request. It is the licence side too: every user is "inactive" and no
// registration is activated.
namespace NorvavelService
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Web;
    using Newtonsoft.Json.Linq;

    /// <summary>
    ///     Norvavel web service stand-in
    /// </summary>
    public static class Program
    {
        /// <summary>
        ///     Serves the API until the process ends
        /// </summary>
        public static void Main()
        {
            JObject stations = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stations.json")));
            var listener = new HttpListener();
            listener.Prefixes.Add(ConfigurationManager.AppSettings["ApiUrl"]);
            listener.Start();
            Console.WriteLine("Norvavel service stand-in listening at " + ConfigurationManager.AppSettings["ApiUrl"]);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string resource = context.Request.Url.AbsolutePath.Substring(context.Request.Url.AbsolutePath.IndexOf("/api/") + 5);
                string body;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    body = reader.ReadToEnd();
                }

                Console.WriteLine(context.Request.HttpMethod + " " + resource + " " + body);
                var form = HttpUtility.ParseQueryString(body);
                string answer = null;
                if (context.Request.HttpMethod == "GET" && resource.StartsWith("stations/") && stations[resource.Substring(9)] != null)
                {
                    answer = new JObject(new JProperty("RadioList", stations[resource.Substring(9)])).ToString();
                }
                else if (context.Request.HttpMethod == "POST" && resource == "stations/my")
                {
                    ((JArray)stations["my"]).Add(new JObject(new JProperty("name", form["name"]), new JProperty("stream_url_v2", form["stream_url_v2"])));
                    answer = "added";
                }
                else if (context.Request.HttpMethod == "POST" && resource == "users")
                {
                    answer = "inactive";
                }
                else if (context.Request.HttpMethod == "POST" && resource == "register")
                {
                    answer = "Thank you, " + form["name"] + ". Activation is refused for " + form["email"] + ".";
                }
                else if (context.Request.HttpMethod == "POST" && resource == "track")
                {
                    answer = "tracked";
                }

                context.Response.StatusCode = answer == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
