/*
 * CueNames gathers the cue names used in code and in the level XML files into one sorted set
 * without repeats. Each name becomes a test case that plays and stops that cue on the game thread.
 * The other tests check three things: that a SyncCue restarts after its cue ends by itself, that a
 * cue variable reads back what was set, and that a spring Waveform asset's header agrees with its
 * sample array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace DordeRa.Tests
{
    /// <summary>
    /// The banks written by stubs/XactBuilder hold every cue the code and the levels name, and the
    /// spring cues' Waveform assets load, through the SoundManager and ContentManager the game starts.
    /// </summary>
    [Collection("Game")]
    public class SoundTests
    {
        private readonly GameFixture f;

        public SoundTests(GameFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// The code's own cues and every cue named in Content/Levels/*.xml.
        /// </summary>
        public static IEnumerable<object[]> CueNames()
        {
            var names = new SortedSet<string> { "pause", "switch", "credits", "goal", "break" };
            foreach (string file in Directory.GetFiles(GameFixture.LevelSources(), "*.xml"))
            {
                // Any element whose local name ends in Cue, or is cueName, contributes its trimmed
                // text. The SortedSet drops repeats and keeps the cases in a set order.
                names.UnionWith(XDocument.Load(file).Descendants()
                    .Where(e => e.Name.LocalName.EndsWith("Cue") || e.Name.LocalName == "cueName")
                    .Select(e => e.Value.Trim()));
            }
            return names.Select(name => new object[] { name });
        }

        [Theory]
        [MemberData(nameof(CueNames))]
        public void CuePlaysAndStops(string name)
        {
            f.Run(() =>
            {
                Cue cue = SoundManager.GetCue(name);
                // Pitch is set before Play, so every cue must accept that variable.
                cue.SetVariable("Pitch", 50);
                cue.Play();
                Assert.True(cue.IsPlaying);
                cue.Stop(AudioStopOptions.Immediate);
                Assert.False(cue.IsPlaying);
            });
        }

        [Fact]
        public void SyncCuePlaysAgainAfterFinishingOnItsOwn()
        {
            SyncCue cue = f.Run(() => { SyncCue c = new SyncCue("switch"); c.Play(); return c; });
            // Up to 600 stepped frames let the switch cue finish without a Stop.
            Assert.True(f.Until(() => !cue.MainCue.IsPlaying, 600));

            f.Run(() =>
            {
                cue.Stop();
                // Stop then Play after a natural finish must start the main cue again.
                cue.Play();
                Assert.True(cue.MainCue.IsPlaying);
                cue.Stop();
            });
        }

        [Fact]
        public void DynamicTrackRoundTrips()
        {
            f.Run(() =>
            {
                Cue cue = SoundManager.GetCue("level1");
                cue.SetVariable("DynamicTrack", 11.35f);
                Assert.Equal(11.35f, cue.GetVariable("DynamicTrack"));
            });
        }

        [Fact]
        public void SpringWaveformLoadsWithSamples()
        {
            Waveform waveform = f.Run(() => DordeRaGame.ContentManager.Load<Waveform>(@"Audio\Win\springGreen"));

            Assert.Equal(16, waveform.bitsPerSample);
            // The array must hold at least one 1/60 s frame of samples; at 44100 samples per
            // second, for example, that is 735.
            Assert.True(waveform.samples.Length >= waveform.samplesPerSec / 60);
            // 16-bit samples take two bytes each, so dataSize bytes hold dataSize / 2 samples.
            Assert.Equal(waveform.dataSize / 2, waveform.samples.Length);
        }
    }
}
