using System.Diagnostics;
using System.Reflection;
using Un4seen.Bass;
using Xunit;

namespace Jukebox.Tests
{
    public class AudioTests
    {
        private static readonly string Song = Path.Combine(AppContext.BaseDirectory, "data", "beat.mp3");

        // Calls Update every frame with the elapsed time, as the games do, until done says stop.
        private static void Play(Action<double> update, Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            double last = 0;
            while (!done() && watch.Elapsed.TotalSeconds < 14)
            {
                Thread.Sleep(16);
                double now = watch.Elapsed.TotalSeconds;
                update(now - last);
                last = now;
            }
        }

        // The song is played under an upper-case .MP3 name, which the file browsers list too.
        [Fact]
        public void SongGivesNotesAndEnds()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".MP3");
            File.Copy(Song, file);
            try
            {
                AudioData audio = new AudioData();
                audio.Initialize();
                audio.PlayFile(file, true, 3, 0);
                List<int> notes = new List<int>();
                Stopwatch watch = Stopwatch.StartNew();
                Play(elapsed =>
                {
                    audio.Update(elapsed);
                    int beat = audio.StaticGetBeat(0);
                    if (beat != 0)
                        notes.Add(beat);
                    Assert.InRange(audio.GetNormalizedZScore(), 0, 1);
                    Assert.InRange(audio.GetNormalizedHermite(), 0, 1);
                    Assert.InRange(audio.GetChannelNormalizedZScore(128), 0, 1);
                    Assert.InRange(audio.GetChannelNormalizedZScore(384), 0, 1);
                }, audio.SongIsOver);
                Assert.True(audio.SongIsOver());
                Assert.InRange(watch.Elapsed.TotalSeconds, audio.TotalTime(), audio.TotalTime() + 1);
                Assert.InRange(notes.Count, 5, 20);
                Assert.All(notes, note => Assert.InRange(note, 1, 3));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // Steps the paused song's beats one slot (1/240 s) at a time, so StaticGetBeat reports each
        // note where it starts. From the song's start on, notes of every color stand at least the
        // difficulty's gap apart: .5, .25 or .125 s, which is 120, 60 or 30 slots. The mono song,
        // beat.mp3 on one channel, has no bins for a second channel.
        [Theory]
        [InlineData("beat.mp3", 4, 2)]
        [InlineData("mono.mp3", 3, 1)]
        public void NotesStandApart(string song, int colors, int difficulty)
        {
            AudioData audio = new AudioData();
            audio.Initialize();
            audio.PlayFile(Path.Combine(AppContext.BaseDirectory, "data", song), true, colors, 0, difficulty);
            audio.PauseSong();
            List<int> starts = new List<int>();
            for (int slot = 1; slot < audio.TotalTime() * 240; slot++)
            {
                int note = audio.StaticGetBeat(slot / 240.0);
                if (note != 0)
                {
                    Assert.InRange(note, 1, colors);
                    starts.Add(slot);
                }
            }
            Assert.True(starts.Count >= 5, string.Join(" ", starts));
            for (int i = 1; i < starts.Count; i++)
                Assert.True(starts[i] - starts[i - 1] >= 120 >> difficulty, string.Join(" ", starts));
        }

        // The next PlayFile stops and frees the song before; a name that is not an .mp3 plays
        // nothing rather than the song before again.
        [Fact]
        public void NextSongReplacesTheLast()
        {
            AudioData audio = new AudioData();
            audio.Initialize();
            audio.PlayFile(Song);
            int first = (int)typeof(AudioData).GetField("_stream", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audio);
            audio.PlayFile(Path.ChangeExtension(Song, ".wav"));
            Assert.Equal(BASSActive.BASS_ACTIVE_STOPPED, Bass.BASS_ChannelIsActive(first));
            Assert.True(audio.SongIsOver());
        }

        [Fact]
        public void LiveZScoresFollowTheRecording()
        {
            Environment.SetEnvironmentVariable("JUKEBOX_RECORD_MP3", Song);
            AudioDataLive live = new AudioDataLive();
            live.Initialize();
            live.BeginStreaming();
            Environment.SetEnvironmentVariable("JUKEBOX_RECORD_MP3", null);
            List<double> scores = new List<double>(), band = new List<double>();
            Stopwatch watch = Stopwatch.StartNew();
            Play(elapsed =>
            {
                live.Update(elapsed);
                scores.Add(live.GetNormalizedZScore());
                band.Add(live.GetChannelNormalizedZScore(192));
            }, () => watch.Elapsed.TotalSeconds > 2);
            live.EndStreaming();
            Assert.All(scores, score => Assert.InRange(score, 0, 1));
            Assert.True(scores.Max() - scores.Min() > 0.5, string.Join(" ", scores));
            Assert.True(band.Max() - band.Min() > 0.5, string.Join(" ", band));
        }
    }
}
