/*
 * Keeps the site's playlist as one shared XML element: AddSong and AddCommercial append an entry
 * of the given kind with a title and duration, and GetPlaylist hands out a copy, with every step
 * locked on that element.
 */
using System;
using System.Xml.Linq;

namespace Jukebox
{
    public struct SongData
    {
        public string Title;
        public TimeSpan Duration;
    }

    public class CommercialData
    {
        public string Title { get; set; }
        public TimeSpan Duration { get; set; }
    }

    /// <summary>
    /// The one jukebox of the site: songs and commercials are queued in the order they are added.
    /// </summary>
    public class JukeboxInstance
    {
        public static readonly JukeboxInstance Instance = new JukeboxInstance();

        private readonly XElement playlist = new XElement("playlist");

        public void AddSong(SongData song)
        {
            Add("song", song.Title, song.Duration);
        }

        public void AddCommercial(CommercialData commercial)
        {
            Add("commercial", commercial.Title, commercial.Duration);
        }

        public XElement GetPlaylist()
        {
            lock (playlist)
            {
                // A deep copy, so callers can neither change the shared list nor read it while
                // another thread appends.
                return new XElement(playlist);
            }
        }

        private void Add(string kind, string title, TimeSpan duration)
        {
            lock (playlist)
            {
                // XElement stores a TimeSpan as an xs:duration string, for example 151 s as
                // PT2M31S, which the (TimeSpan) cast reads back.
                playlist.Add(new XElement(kind, new XElement("title", title), new XElement("duration", duration)));
            }
        }
    }
}
