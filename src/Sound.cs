/*
 * Holds one audio engine, wave bank and sound bank in static fields so any code can play named
 * cues. Initialize must run before Play or Update, which use those fields; Shutdown disposes the
 * sound bank and wave bank before the engine.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Jukebox
{
    public static class Sound
    {
        private static AudioEngine engine;
        private static WaveBank wavebank;
        private static SoundBank soundbank;

        public static Cue Play(string name)
        {
            // The cue is returned so the caller can later pass it to Stop.
            Cue soundCue = soundbank.GetCue(name); // get the cue and play it
            soundCue.Play();
            return soundCue;
        }
        public static void Stop(Cue cue) // stop the current cue immediately
        {
            cue.Stop(AudioStopOptions.Immediate);
        }

        public static void Initialize()
        {
            engine = new AudioEngine("tachycardia.xgs");
            wavebank = new WaveBank(engine, "Wave Bank.xwb");
            soundbank = new SoundBank(engine, "Sound Bank.xsb");
        }
        public static void Update()
        {
            engine.Update();
        }
        public static void Shutdown()
        {
            soundbank.Dispose();
            wavebank.Dispose();
            engine.Dispose();
        }
    }
}
