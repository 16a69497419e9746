/*
 * Converts an 8- or 16-bit PCM WAV file into mono float samples at build time. The importer reads
 * the whole file and walks its RIFF chunks. The fmt chunk supplies the channel count, rate and bit
 * depth, and the data chunk is decoded frame by frame, with each frame's channels averaged. The
 * result passes unchanged to WaveformWriter.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace DordeRa.Pipeline
{
    /// <summary>
    /// The game's Waveform at build time: the WAV's sizes and rate, and its samples as floats in
    /// [-1, 1] (channels averaged).
    /// </summary>
    public class WaveformContent
    {
        /// <summary>
        /// This is the length of the whole file in bytes, not the size field stored in the RIFF
        /// header.
        /// </summary>
        public int fileSize;
        public int dataSize;
        public int samplesPerSec;
        public int bitsPerSample;
        public float[] samples;
    }

    /// <summary>
    /// Reads an 8- or 16-bit PCM WAV into a WaveformContent (use with PassThroughProcessor).
    /// </summary>
    [ContentImporter(".wav", DisplayName = "Waveform Importer - DordeRa", DefaultProcessor = "PassThroughProcessor")]
    public class WaveformImporter : ContentImporter<WaveformContent>
    {
        public override WaveformContent Import(string filename, ContentImporterContext context)
        {
            byte[] file = File.ReadAllBytes(filename);
            WaveformContent waveform = new WaveformContent { fileSize = file.Length };
            int channels = 1;
            // Starting at 12 skips the RIFF header ("RIFF", size, "WAVE"). Each chunk has an
            // 8-byte header followed by a body padded to an even length, so a chunk of size 5
            // advances 8 + 6 = 14 bytes. The loop stops when fewer than 8 bytes remain.
            for (int pos = 12; pos + 8 <= file.Length; pos += 8 + ((BitConverter.ToInt32(file, pos + 4) + 1) & ~1))
            {
                string id = Encoding.ASCII.GetString(file, pos, 4);
                if (id == "fmt ")
                {
                    // The body starts at pos + 8, so these fields are read at body offsets 2, 4
                    // and 14. The fmt chunk has to come before data, because otherwise
                    // bitsPerSample is still 0 and the data chunk throws.
                    channels = BitConverter.ToInt16(file, pos + 10);
                    waveform.samplesPerSec = BitConverter.ToInt32(file, pos + 12);
                    waveform.bitsPerSample = BitConverter.ToInt16(file, pos + 22);
                }
                else if (id == "data")
                {
                    waveform.dataSize = BitConverter.ToInt32(file, pos + 4);
                    int bytes = waveform.bitsPerSample / 8;
                    if (bytes != 1 && bytes != 2)
                    {
                        throw new InvalidContentException("Only 8- and 16-bit PCM WAV files are supported.");
                    }
                    // This is the number of frames: for example, 4000 bytes of 16-bit stereo gives
                    // 4000 / (2 * 2) = 1000 samples.
                    waveform.samples = new float[waveform.dataSize / (bytes * channels)];
                    for (int i = 0; i < waveform.samples.Length; i++)
                    {
                        float sum = 0;
                        for (int c = 0; c < channels; c++)
                        {
                            int at = pos + 8 + (i * channels + c) * bytes;
                            // 8-bit samples are unsigned and centred on 128, so 0 maps to -1 and
                            // 255 maps to about 0.992. 16-bit samples are signed, so -32768 maps
                            // to -1.
                            sum += bytes == 1 ? (file[at] - 128) / 128f : BitConverter.ToInt16(file, at) / 32768f;
                        }
                        waveform.samples[i] = sum / channels;
                    }
                }
            }
            // The array is set only by a data chunk, so a file without one fails here rather than
            // writing null samples.
            if (waveform.samples == null)
            {
                throw new InvalidContentException("No data chunk in " + filename);
            }
            return waveform;
        }
    }
}
