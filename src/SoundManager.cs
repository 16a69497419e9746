/*
 * Static wrapper around an XACT audio engine, wave bank and sound bank loaded from fixed content
 * paths. Initialize must run before any other member is used, and Update forwards the per-frame
 * update to the engine.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace DordeRa
{
    public static class SoundManager
    {
        private static AudioEngine audioEngine;
        private static WaveBank waveBank;
        private static SoundBank soundBank;

        public enum SyncType { DrumTrack, Total }

        public static void Initialize()
        {
            audioEngine = new AudioEngine(@"Content\Audio\Audio.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Audio\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Audio\Sound Bank.xsb");
        }

        public static void Dispose()
        {
            // The banks are disposed before the engine they were created with.
            soundBank.Dispose();
            waveBank.Dispose();
            audioEngine.Dispose();
        }

        public static void Update(GameTime gameTime)
        {
            audioEngine.Update();
        }

        /// <summary>
        /// Gets a new cue and starts it, returning the cue so the caller can stop it later through
        /// Stop.
        /// </summary>
        public static Cue Play(string cueName)
        {
            Cue cue = soundBank.GetCue(cueName);
            cue.Play();
            return cue;
        }

        public static Cue GetCue(string cueName)
        {
            return soundBank.GetCue(cueName);
        }

        public static void Stop(Cue cue)
        {
            // AsAuthored lets the cue end as its sound bank settings define, instead of cutting it
            // off at once.
            cue.Stop(AudioStopOptions.AsAuthored);
        }
    }
}
