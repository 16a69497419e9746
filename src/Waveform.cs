namespace DordeRa
{
    /// <summary>
    /// A temporary class simulating a waveform for the song that plays
    /// each level. Only contains properties necessary for our implementation.
    /// </summary>
    public class Waveform
    {
        /// <summary>
        /// Plain data holder with public fields only; nothing in this class fills or checks them.
        /// </summary>
        public int fileSize;
        public int dataSize;
        public int samplesPerSec;
        public int bitsPerSample;
        public float[] samples;

        public Waveform()
        {
        }
    }
}
