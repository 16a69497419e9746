/*
 * Fills a new Waveform from compiled content: four Int32 header values in fixed order, then the
 * samples read as a float array object.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DordeRa
{
    public class WaveformReader : ContentTypeReader<Waveform>
    {
        protected override Waveform Read(ContentReader input, Waveform existingInstance)
        {
            // existingInstance is ignored, so every read returns a fresh Waveform.
            Waveform waveform = new Waveform();
            waveform.bitsPerSample = input.ReadInt32();
            waveform.dataSize = input.ReadInt32();
            waveform.fileSize = input.ReadInt32();
            waveform.samplesPerSec = input.ReadInt32();
            waveform.samples = input.ReadObject<float[]>();

            return waveform;
        }
    }
}
