/*
 * Passes three levels of a remote music catalogue to the browser as small XML documents. Top tags
 * become categories, a category gives its top artists, and an artist gives its top tracks. Each
 * action makes a blocking web request and loads the reply into an XDocument. It then copies only
 * the name of each matching element into a fresh result root and marks the response as XML. Track
 * entries also carry an id that points at the jukebox add action, which links browsing to queuing.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Web;
using System.Web.Mvc;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Jukebox.Controllers
{
    public class MusicController : Controller
    {
        private const string key = "YOUR_LASTFM_API_KEY";

        public ActionResult Index()
        {
            return View();
        }

        public XElement Categories()
        {
            // The top-tag list needs no parameter besides the key.
            var request = (HttpWebRequest) WebRequest.Create("http://ws.audioscrobbler.com/2.0/?method=tag.getTopTags&api_key=" + key);

            using (var response = (HttpWebResponse) request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                var doc = XDocument.Load(stream);
                var result = new XElement("result");
                // The descendant search matches tag elements at any depth in the reply, and they
                // are kept in document order.
                foreach (XElement element in doc.XPathSelectElements("//tag"))
                {
                    // If a tag lacks a name child, reading Value throws and the whole request
                    // fails.
                    result.Add(new XElement("category", element.Element("name").Value));
                }
                Response.ContentType = "text/xml";

                return result;
            }
        }

        public XElement Artists(string id)
        {
            var result = new XElement("result");
            // A null category id becomes an empty tag parameter rather than an exception.
            var request = (HttpWebRequest)WebRequest.Create(String.Format("http://ws.audioscrobbler.com/2.0/?method=tag.getTopArtists&tag={0}&api_key={1}", Uri.EscapeDataString(id ?? String.Empty), key));

            using (var response = (HttpWebResponse)request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                var doc = XDocument.Load(stream);
            
                foreach (XElement element in doc.XPathSelectElements("//artist"))
                {
                    result.Add(new XElement("artist", element.Element("name").Value));
                }
                Response.ContentType = "text/xml";

                return result;
            }
        }

        public XElement Tracks(string id)
        {
            var result = new XElement("result");
            // The artist is escaped once and reused both in the request URL and in each track's
            // id.
            var artist = Uri.EscapeDataString(id ?? String.Empty);
            var request = (HttpWebRequest)WebRequest.Create(String.Format("http://ws.audioscrobbler.com/2.0/?method=artist.getTopTracks&artist={0}&api_key={1}", artist, key));

            using (var response = (HttpWebResponse)request.GetResponse())
            using (var stream = response.GetResponseStream())
            {
                var doc = XDocument.Load(stream);

                foreach (XElement element in doc.XPathSelectElements("//track"))
                {
                    // The artist is escaped for the path of the add action, which gets it back decoded
                    // as its id, and the track name is URL-encoded so the query string stays intact.
                    result.Add(new XElement("track", new XAttribute("id", String.Format("{0}?track={1}", artist,Server.UrlEncode(element.Element("name").Value))), element.Element("name").Value));
                }
                // The content type is set before the element is returned so the browser treats the
                // reply as XML.
                Response.ContentType = "text/xml";

                return result;
            }
        }

    }
}
