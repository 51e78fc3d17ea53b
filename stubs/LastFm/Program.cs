// A stand-in for the Last.fm web service (not reachable here). It answers, as a proxy on 127.0.0.1,
// the requests the web back end sends to http://ws.audioscrobbler.com/2.0/ through http_proxy:
// tag.getTopTags, tag.getTopArtists, artist.getTopTracks and track.getInfo, in Last.fm's XML form,
// from catalogue.xml.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using System.Xml.Linq;

var catalogue = XElement.Load(Path.Combine(AppContext.BaseDirectory, "catalogue.xml"));
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
while (true)
{
    using var client = listener.AcceptTcpClient();
    using var stream = client.GetStream();
    var reader = new StreamReader(stream, Encoding.ASCII);
    // Request line: GET http://ws.audioscrobbler.com/2.0/?method=...&api_key=... HTTP/1.1
    var target = reader.ReadLine().Split(' ')[1];
    while (reader.ReadLine() is { Length: > 0 }) { }
    var query = HttpUtility.ParseQueryString(new Uri(target).Query);
    var (status, reply) = Answer(query);
    var body = Encoding.UTF8.GetBytes(reply.ToString());
    var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
    stream.Write(head);
    stream.Write(body);
}

(string, XElement) Answer(System.Collections.Specialized.NameValueCollection query)
{
    // Answers whatever api_key is sent, or none, unlike Last.fm, which rejects a request without a
    // valid key with an error reply.
    switch (query["method"])
    {
        case "tag.getTopTags":
            return Ok(new XElement("toptags",
                catalogue.Elements("tag").Select(t => new XElement("tag", new XElement("name", (string)t.Attribute("name"))))));
        case "tag.getTopArtists":
            var artists = catalogue.Elements("tag").Where(t => (string)t.Attribute("name") == query["tag"]).Elements("artist");
            return Ok(new XElement("topartists", new XAttribute("tag", query["tag"] ?? ""),
                artists.Select((a, i) => new XElement("artist", new XAttribute("rank", i + 1), new XElement("name", (string)a.Attribute("name"))))));
        case "artist.getTopTracks":
            var artist = FindArtist(query["artist"]);
            if (artist == null)
                return Failed(6, "The artist you supplied could not be found");
            return Ok(new XElement("toptracks", new XAttribute("artist", query["artist"]),
                artist.Elements("track").Select((t, i) => new XElement("track", new XAttribute("rank", i + 1),
                    new XElement("name", (string)t.Attribute("name")), new XElement("artist", new XElement("name", query["artist"]))))));
        case "track.getInfo":
            var track = FindArtist(query["artist"])?.Elements("track").FirstOrDefault(t => (string)t.Attribute("name") == query["track"]);
            if (track == null)
                return Failed(6, "Track not found");
            return Ok(new XElement("track", new XElement("name", (string)track.Attribute("name")),
                new XElement("duration", (string)track.Attribute("duration")), new XElement("artist", new XElement("name", query["artist"]))));
        default:
            return Failed(3, "Invalid Method - No method with that name in this package");
    }
}

XElement FindArtist(string name) => catalogue.Descendants("artist").FirstOrDefault(a => (string)a.Attribute("name") == name);

(string, XElement) Ok(XElement content) => ("200 OK", new XElement("lfm", new XAttribute("status", "ok"), content));

(string, XElement) Failed(int code, string message) =>
    ("400 Bad Request", new XElement("lfm", new XAttribute("status", "failed"), new XElement("error", new XAttribute("code", code), message)));
