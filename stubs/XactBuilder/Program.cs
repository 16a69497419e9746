// Stand-in for Microsoft's XACT build tool, which runs nowhere here. It writes the three files
// XACT would build (Audio.xgs, Wave Bank.xwb, Sound Bank.xsb) from a plain cue list and silent
// 16-bit PCM WAV files, in the layout MonoGame 3.8.6's AudioEngine, WaveBank and SoundBank read
// (MonoGame.Framework/Audio/Xact/*.cs). Usage: XactBuilder <cues.txt> <output folder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DordeRa.XactBuilder
{
    public static class Program
    {
        /// <summary>
        /// One line of cues.txt: "name wave.wav loop|once", with the wave's PCM data.
        /// </summary>
        private class CueEntry
        {
            public string Name;
            public bool Loop;
            public int Channels;
            public int Rate;
            public byte[] Data;
        }

        // Cue instance variables (flags 0x5: public, not global) the game sets and reads.
        private static readonly string[] variables = { "Pitch", "DynamicTrack" };
        private static readonly string[] categories = { "Global", "Default", "Music" };
        private const byte ZeroDecibels = 0xb4;

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: XactBuilder <cues.txt> <output folder>");
                return 1;
            }
            List<CueEntry> cues = new List<CueEntry>();
            string waveDir = Path.GetDirectoryName(Path.GetFullPath(args[0]));
            foreach (string line in File.ReadAllLines(args[0]))
            {
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#"))
                {
                    continue;
                }
                // Only a loop-or-once flag is read for each cue, while an XACT project also gives
                // each sound its own volume, pitch and category settings.
                CueEntry cue = new CueEntry { Name = parts[0], Loop = parts.Length > 2 && parts[2] == "loop" };
                ReadWave(Path.Combine(waveDir, parts[1]), cue);
                cues.Add(cue);
            }
            Directory.CreateDirectory(args[1]);
            File.WriteAllBytes(Path.Combine(args[1], "Audio.xgs"), WriteSettings());
            File.WriteAllBytes(Path.Combine(args[1], "Wave Bank.xwb"), WriteWaveBank(cues));
            File.WriteAllBytes(Path.Combine(args[1], "Sound Bank.xsb"), WriteSoundBank(cues));
            Console.WriteLine("XactBuilder: " + cues.Count + " cues written to " + args[1]);
            return 0;
        }

        /// <summary>
        /// Reads the fmt and data chunks of a RIFF WAV; MonoGame's XACT PCM path takes 16-bit only.
        /// </summary>
        private static void ReadWave(string path, CueEntry cue)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                reader.ReadBytes(12);
                while (cue.Data == null)
                {
                    string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    int size = reader.ReadInt32();
                    byte[] chunk = reader.ReadBytes(size + (size & 1));
                    if (id == "fmt ")
                    {
                        // Any other format stops the build here, while the XACT tool also accepts
                        // 8-bit PCM and ADPCM waves.
                        if (BitConverter.ToInt16(chunk, 0) != 1 || BitConverter.ToInt16(chunk, 14) != 16)
                        {
                            throw new InvalidDataException(path + ": only 16-bit PCM is supported");
                        }
                        cue.Channels = BitConverter.ToInt16(chunk, 2);
                        cue.Rate = BitConverter.ToInt32(chunk, 4);
                    }
                    else if (id == "data")
                    {
                        cue.Data = new byte[size];
                        Array.Copy(chunk, cue.Data, size);
                    }
                }
            }
        }

        private static void WriteName(BinaryWriter writer, string name, int length)
        {
            byte[] bytes = new byte[length];
            Encoding.ASCII.GetBytes(name, 0, name.Length, bytes, 0);
            writer.Write(bytes);
        }

        /// <summary>
        /// Global settings: header, categories, cue variables, then their name tables. No RPC
        /// curves and no reverb.
        /// </summary>
        private static byte[] WriteSettings()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            int catsOffset = 77;
            int varsOffset = catsOffset + categories.Length * 10;
            int catNamesOffset = varsOffset + variables.Length * 13;
            int varNamesOffset = catNamesOffset + string.Join("\0", categories).Length + 1;
            writer.Write(Encoding.ASCII.GetBytes("XGSF"));
            writer.Write((ushort)46);
            writer.Write((ushort)42);
            writer.Write((ushort)0);
            writer.Write(0L);
            writer.Write((byte)3);
            writer.Write((ushort)categories.Length);
            writer.Write((ushort)variables.Length);
            writer.Write((ushort)0x16);
            writer.Write((ushort)0x16);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            foreach (int offset in new int[] { catsOffset, varsOffset, 0, 0, 0, 0, catNamesOffset, varNamesOffset, 0, 0, 0 })
            {
                writer.Write(offset);
            }
            for (int i = 0; i < categories.Length; i++)
            {
                writer.Write((byte)0xff);
                writer.Write(0);
                writer.Write((byte)0);
                writer.Write((ushort)0);
                writer.Write(ZeroDecibels);
                writer.Write((byte)(categories[i] == "Music" ? 3 : 2));
            }
            foreach (string name in variables)
            {
                writer.Write((byte)0x5);
                writer.Write(0f);
                writer.Write(0f);
                writer.Write(100f);
            }
            foreach (string name in categories)
            {
                WriteName(writer, name, name.Length + 1);
            }
            foreach (string name in variables)
            {
                WriteName(writer, name, name.Length + 1);
            }
            return stream.ToArray();
        }

        /// <summary>
        /// In-memory wave bank: header with five segments, bank data, 24-byte entries, wave data.
        /// </summary>
        private static byte[] WriteWaveBank(List<CueEntry> cues)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            int metaOffset = 52 + 96;
            int dataOffset = metaOffset + cues.Count * 24;
            int dataLength = 0;
            foreach (CueEntry cue in cues)
            {
                dataLength += (cue.Data.Length + 3) & ~3;
            }
            writer.Write(Encoding.ASCII.GetBytes("WBND"));
            writer.Write(46);
            writer.Write(44);
            foreach (int value in new int[] { 52, 96, metaOffset, cues.Count * 24, 0, 0, 0, 0, dataOffset, dataLength })
            {
                writer.Write(value);
            }
            writer.Write(0);
            writer.Write(cues.Count);
            // The bank name is fixed here and in the sound bank, while XACT takes each bank's name
            // from the project.
            WriteName(writer, "Wave Bank", 64);
            writer.Write(24);
            writer.Write(64);
            writer.Write(4);
            writer.Write(0);
            writer.Write(0L);
            int offset = 0;
            foreach (CueEntry cue in cues)
            {
                int blockAlign = cue.Channels * 2;
                writer.Write((cue.Data.Length / blockAlign) << 4);
                // PCM tag 0, channels, rate, block alignment, bit 31 set for 16-bit samples.
                writer.Write((int)((uint)cue.Channels << 2 | (uint)cue.Rate << 5 | (uint)blockAlign << 23 | 1u << 31));
                writer.Write(offset);
                writer.Write(cue.Data.Length);
                writer.Write(0);
                writer.Write(0);
                offset += (cue.Data.Length + 3) & ~3;
            }
            foreach (CueEntry cue in cues)
            {
                writer.Write(cue.Data);
                writer.Write(new byte[((cue.Data.Length + 3) & ~3) - cue.Data.Length]);
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Sound bank of simple cues, one per wave. Each sound is complex with one clip holding one
        /// play-wave event, so a loop count of 255 makes the cue loop.
        /// </summary>
        private static byte[] WriteSoundBank(List<CueEntry> cues)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            int cuesOffset = 138;
            int bankNamesOffset = cuesOffset + cues.Count * 5;
            int cueNamesOffset = bankNamesOffset + 64;
            int cueNamesLength = 0;
            foreach (CueEntry cue in cues)
            {
                cueNamesLength += cue.Name.Length + 1;
            }
            int soundsOffset = cueNamesOffset + cueNamesLength;
            const int SoundSize = 36;
            writer.Write(Encoding.ASCII.GetBytes("SDBK"));
            writer.Write((ushort)46);
            writer.Write((ushort)43);
            writer.Write((ushort)0);
            writer.Write(0L);
            writer.Write((byte)3);
            writer.Write((ushort)cues.Count);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write((ushort)cues.Count);
            writer.Write((byte)1);
            writer.Write((ushort)cues.Count);
            writer.Write((ushort)cueNamesLength);
            writer.Write((ushort)0);
            foreach (int value in new int[] { cuesOffset, 0, cueNamesOffset, 0, 0, 0, bankNamesOffset, 0, 0, soundsOffset })
            {
                writer.Write(value);
            }
            WriteName(writer, "Sound Bank", 64);
            for (int i = 0; i < cues.Count; i++)
            {
                writer.Write((byte)0);
                writer.Write(soundsOffset + i * SoundSize);
            }
            WriteName(writer, "Wave Bank", 64);
            foreach (CueEntry cue in cues)
            {
                WriteName(writer, cue.Name, cue.Name.Length + 1);
            }
            for (int i = 0; i < cues.Count; i++)
            {
                int soundOffset = soundsOffset + i * SoundSize;
                // Sound: complex flag, category, volume, pitch, priority, filter, one clip.
                writer.Write((byte)1);
                writer.Write((ushort)(cues[i].Loop ? 2 : 1));
                writer.Write(ZeroDecibels);
                writer.Write((short)0);
                writer.Write((byte)0);
                writer.Write((ushort)0);
                writer.Write((byte)1);
                // Clip: volume, offset of its event list, filter.
                writer.Write(ZeroDecibels);
                writer.Write(soundOffset + 19);
                writer.Write(0);
                // One play-wave event (id 1) at time 0: track i of wave bank 0.
                writer.Write((byte)1);
                writer.Write(1);
                writer.Write((ushort)0);
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((ushort)i);
                writer.Write((byte)0);
                writer.Write((byte)(cues[i].Loop ? 255 : 0));
                writer.Write(0);
            }
            return stream.ToArray();
        }
    }
}
