/*
 * Writes the four header integers and then the sample array through WriteObject. WaveformReader
 * has to read them in exactly this order, which is not the order in which WaveformContent declares
 * its fields.
 */
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace DordeRa.Pipeline
{
    /// <summary>
    /// Writes a Waveform in the order WaveformReader reads it.
    /// </summary>
    [ContentTypeWriter]
    public class WaveformWriter : GameWriter<WaveformContent>
    {
        public WaveformWriter() : base("WaveformReader", "Waveform") { }

        protected override void Write(ContentWriter output, WaveformContent value)
        {
            output.Write(value.bitsPerSample);
            output.Write(value.dataSize);
            output.Write(value.fileSize);
            output.Write(value.samplesPerSec);
            output.WriteObject(value.samples);
        }
    }
}
