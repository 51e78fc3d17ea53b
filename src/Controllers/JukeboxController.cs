/*
 * Serves the jukebox pages. It looks up a chosen track's title and duration from a remote music
 * service and queues it as a song, and it returns the shared playlist as uncached XML. It also
 * lets a forms-authenticated user queue a commercial. The user is signed out right after a
 * commercial is posted, so each commercial needs a fresh logon.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Diagnostics;
using System.Web.Mvc;
using System.Web.Security;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Jukebox.Controllers
{
    public class JukeboxController : Controller
    {
        private const string key = "YOUR_LASTFM_API_KEY";
        public ActionResult Index()
        {
            return View();
        }

        public ViewResult Select(string id)
        {
            return View();
        }

        public void Add(string id, string track)
        {
            // Artist and track are escaped so spaces or ampersands in names cannot break the query
            // string, and a null becomes an empty value.
            var request = (HttpWebRequest)WebRequest.Create(String.Format("http://ws.audioscrobbler.com/2.0/?method=track.getInfo&artist={0}&track={1}&api_key={2}", Uri.EscapeDataString(id ?? String.Empty), Uri.EscapeDataString(track ?? String.Empty), key));

            using (var response = (HttpWebResponse)request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                var doc = XDocument.Load(stream);
                // Single throws unless exactly one track element comes back, so an unknown track
                // makes the request fail instead of queuing an empty song.
                var result = doc.XPathSelectElements("//track").Single();
                SongData data = default(SongData);
                data.Title = result.Element("name").Value;
                Debug.Write(track.ToString());
                // The service reports milliseconds and integer division truncates, so a duration
                // of 215900 becomes 215 seconds.
                data.Duration = new TimeSpan(0, 0, Int32.Parse(result.Element("duration").Value)/1000);
                JukeboxInstance.Instance.AddSong(data);
            }

        }

        public XElement Playlist()
        {
            // The playlist changes as songs are added, so the client is told not to cache it.
            Response.ContentType = "text/xml";
            Response.CacheControl = "no-cache";

            return JukeboxInstance.Instance.GetPlaylist();
        }
        public ActionResult LogOn(string uiLogin, string uiPassword)
        {
            // Without both fields, as on the first visit, the logon form is simply shown again.
            if (uiLogin != null && uiPassword != null)
            {
                if (FormsAuthentication.Authenticate(uiLogin, uiPassword))
                {
                    // The cookie is not persistent, so the logon lasts only for the browser
                    // session.
                    Response.Cookies.Add(FormsAuthentication.GetAuthCookie(uiLogin, false));
                    return Redirect(FormsAuthentication.GetRedirectUrl(uiLogin, false));
                }
            }
            return View();
        }

        [Authorize]
        [HttpGet]
        public ViewResult AddCommercial()
        {
            return View();
        }
        [HttpPost]
        [Authorize]
        public ActionResult AddCommercial(string uiCommercial, int uiSeconds)
        {
            // The posted seconds become the commercial's duration directly, with no conversion.
            JukeboxInstance.Instance.AddCommercial(new CommercialData() { Title = uiCommercial, Duration = new TimeSpan(0, 0, uiSeconds) });
            FormsAuthentication.SignOut();
            return RedirectToAction("Index");


        }
    }
}
