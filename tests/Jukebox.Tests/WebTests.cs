using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Xunit;

namespace Jukebox.Tests;

/// <summary>
/// The web back end started by web/start (nginx, fastcgi-mono-server4 and the Last.fm stand-in)
/// on free ports of 127.0.0.1, once for the tests of WebTests.
/// </summary>
public sealed class WebSite : IDisposable
{
    [DllImport("libc", SetLastError = true)]
    private static extern int kill(int pid, int sig);

    private readonly Process start;

    public Uri Address { get; }

    public WebSite()
    {
        var repo = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the test output folder to the one holding Jukebox.slnx; if no folder above
        // holds it, Parent reaches null and the next check throws NullReferenceException.
        while (!File.Exists(Path.Combine(repo.FullName, "Jukebox.slnx")))
            repo = repo.Parent;
        var port = FreePort();
        Address = new Uri($"http://127.0.0.1:{port}/");
        var info = new ProcessStartInfo("bash") { RedirectStandardOutput = true, RedirectStandardError = true };
        // The first free port is the site's address; two more are passed to web/start after it.
        foreach (var arg in new[] { Path.Combine(repo.FullName, "web", "start"), port.ToString(), FreePort().ToString(), FreePort().ToString() })
            info.ArgumentList.Add(arg);
        start = Process.Start(info);
        var output = new System.Text.StringBuilder();
        // Both streams feed one buffer under a lock because their handlers may run on different
        // threads; the buffer is read only for the failure message.
        start.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        start.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        start.BeginOutputReadLine();
        start.BeginErrorReadLine();
        using var client = Client();
        for (var tries = 0; ; tries++)
        {
            // Gives up after 120 tries, which is at least a minute of 500 ms pauses, or as soon as
            // web/start exits; Dispose runs first because a constructor that throws leaves xUnit
            // no fixture to dispose.
            if (tries == 120 || start.HasExited)
            {
                Dispose();
                throw new InvalidOperationException("web/start did not bring the site up:\n" + output);
            }
            try
            {
                // .Result wraps a refused connection in AggregateException, which is caught so the
                // loop retries while the servers start; a reply other than 200 also leads to a
                // retry.
                if (client.GetAsync("Jukebox").Result.StatusCode == HttpStatusCode.OK)
                    break;
            }
            catch (AggregateException)
            {
            }
            Thread.Sleep(500);
        }
    }

    /// <summary>
    /// Binding port 0 lets the system pick a free port; the listener stops at once so that
    /// web/start can bind that number.
    /// </summary>
    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>A client of the site that keeps cookies, shows redirects and uses no proxy.</summary>
    public HttpClient Client() =>
        new(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false }) { BaseAddress = Address, Timeout = TimeSpan.FromSeconds(30) };

    public void Dispose()
    {
        // TERM lets web/start stop nginx, the Mono server and the stand-in.
        if (!start.HasExited)
            kill(start.Id, 15);
        start.WaitForExit();
    }
}

public class WebTests : IClassFixture<WebSite>
{
    private readonly HttpClient client;

    public WebTests(WebSite site)
    {
        client = site.Client();
    }

    private async Task<XElement> Get(string path) => XElement.Parse(await client.GetStringAsync(path));

    /// <summary>Follows the site's redirects to the page a browser would show.</summary>
    private async Task<HttpResponseMessage> Follow(Task<HttpResponseMessage> request)
    {
        var response = await request;
        // Only 302 Found is followed, always with GET, and the handler's cookies carry a sign-in
        // across the hops.
        while (response.StatusCode == HttpStatusCode.Found)
            response = await client.GetAsync(response.Headers.Location);
        return response;
    }

    /// <summary>
    /// Pairs the fields as name then value: Form("a", "1", "b", "2") sends a=1&amp;b=2; an odd
    /// count leaves a last chunk of one, and f[1] then throws.
    /// </summary>
    private static FormUrlEncodedContent Form(params string[] fields) =>
        new(fields.Chunk(2).Select(f => KeyValuePair.Create(f[0], f[1])));

    [Fact]
    public async Task BrowseCategoriesArtistsTracks()
    {
        Assert.Contains("rock", (await Get("Music/Categories")).Elements("category").Select(c => c.Value));
        Assert.Equal(new[] { "Granite Hill", "The Loose Bolts" }, (await Get("Music/Artists/rock")).Elements("artist").Select(a => a.Value));
        var tracks = (await Get("Music/Tracks/Granite Hill")).Elements("track");
        Assert.Equal(new[] { "Rain & Shine", "Stone Road" }, tracks.Select(t => t.Value));
        // The track goes into the query form-encoded: "Rain & Shine" becomes Rain+%26+Shine, since
        // a bare & would split the query.
        Assert.Equal("Granite%20Hill?track=Rain+%26+Shine", (string)tracks.First().Attribute("id"));
    }

    [Fact]
    public async Task LastFmCallsLeaveNoConnectionOpen()
    {
        // Mono opens at most two connections to the service at a time, and a reply left open may
        // keep one of them: ten rounds of the four calls must each answer within the timeout.
        for (var i = 0; i < 10; i++)
        {
            await Get("Music/Categories");
            await Get("Music/Artists/jazz");
            await Get("Music/Tracks/Blue Lantern Trio");
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("Jukebox/Add/Blue Lantern Trio?track=Late Tram")).StatusCode);
        }
    }

    [Fact]
    public async Task QueuedSongShowsInPlaylistWithDuration()
    {
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("Jukebox/Add/The Loose Bolts?track=Rattle")).StatusCode);
        var song = (await Get("Jukebox/Playlist")).Elements("song").Single(s => (string)s.Element("title") == "Rattle");
        // 151500 ms in the catalogue: the duration keeps whole seconds.
        Assert.Equal(TimeSpan.FromSeconds(151), (TimeSpan)song.Element("duration"));
    }

    [Fact]
    public async Task StaffSignInToAddCommercial()
    {
        var page = await Follow(client.GetAsync("Jukebox/AddCommercial"));
        Assert.Equal("/Jukebox/LogOn", page.RequestMessage.RequestUri.AbsolutePath);

        page = await Follow(client.PostAsync("Jukebox/LogOn", Form("uiLogin", "staff", "uiPassword", "wrong")));
        Assert.Equal("/Jukebox/LogOn", page.RequestMessage.RequestUri.AbsolutePath);
        Assert.Contains("uiPassword", await page.Content.ReadAsStringAsync());

        // With no ReturnUrl the sign-in lands on a page that exists.
        page = await Follow(client.PostAsync("Jukebox/LogOn", Form("uiLogin", "staff", "uiPassword", "jukebox")));
        Assert.Equal(HttpStatusCode.OK, page.StatusCode);
        Assert.NotEqual("/Jukebox/LogOn", page.RequestMessage.RequestUri.AbsolutePath);

        page = await Follow(client.PostAsync("Jukebox/AddCommercial", Form("uiCommercial", "Fizz Pop", "uiSeconds", "30")));
        Assert.Equal(HttpStatusCode.OK, page.StatusCode);
        // Single expects exactly one commercial, so no other test of the class may add one to the
        // shared playlist.
        var commercial = (await Get("Jukebox/Playlist")).Elements("commercial").Single();
        Assert.Equal("Fizz Pop", (string)commercial.Element("title"));
        Assert.Equal(TimeSpan.FromSeconds(30), (TimeSpan)commercial.Element("duration"));
    }
}
