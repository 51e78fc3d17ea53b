/*
 * Starts Sound, then checks for the cues "slice" and "splat" that Sound.Play returns a playing cue
 * and that the cue reports stopped after Sound.Stop and one Sound.Update; Sound.Shutdown runs in
 * finally even when an assertion fails.
 */
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Jukebox.Tests
{
    public class SoundTests
    {
        [Fact]
        public void CuesPlayAndStop()
        {
            Sound.Initialize();
            try
            {
                foreach (string name in new[] { "slice", "splat" })
                {
                    Cue cue = Sound.Play(name);
                    Assert.True(cue.IsPlaying);
                    Sound.Stop(cue);
                    Sound.Update();
                    Assert.True(cue.IsStopped);
                }
            }
            finally
            {
                Sound.Shutdown();
            }
        }
    }
}
