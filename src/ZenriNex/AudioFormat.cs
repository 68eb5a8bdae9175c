/*
 * Holds a stream's sample layout, fixed at construction and read back through getters. The file
 * readers build it from header values, and the data lines pass these values to the native open
 * call.
 */
namespace ZenriNex
{
    public class AudioFormat
    {
        private int FrameRate;
        private int BitsPerSample;
        private int Channels;
        private int FrameSize;
        private int SampleRate;
        private bool BigEndian;

        /// <summary>
        /// Sets the frame rate equal to the sample rate and derives the frame size: 16 bits and 2
        /// channels give (16/8)*2 = 4 bytes. Integer division makes 12 bits count as 1 byte.
        /// </summary>
        public AudioFormat(int BitsPerSample, int Channels, int SampleRate, bool BigEndian)
        {
            this.FrameRate = SampleRate;
            this.BitsPerSample = BitsPerSample;
            this.Channels = Channels;
            this.FrameSize = (BitsPerSample / 8) * Channels;
            this.SampleRate = SampleRate;
            this.BigEndian = BigEndian;

        }
        /// <summary>
        /// Stores each value as given, so the caller chooses the frame size.
        /// </summary>
        public AudioFormat(int FrameRate, int BitsPerSample, int Channels, int FrameSize, int SampleRate, bool BigEndian)
        {
            this.FrameRate = FrameRate;
            this.BitsPerSample = BitsPerSample;
            this.Channels = Channels;
            this.FrameSize = FrameSize;
            this.SampleRate = SampleRate;
            this.BigEndian = BigEndian;

        }
        public int getFrameRate()
        {
            return this.FrameRate;
        }
        public int getSampleSizeInBits()
        {
            return this.BitsPerSample;
        }
        public int getChannels()
        {
            return this.Channels;
        }
        public int getFrameSize()
        {
            return this.FrameSize;
        }
        public int getSampleRate()
        {
            return this.SampleRate;
        }
        public bool isBigEndian()
        {
            return this.BigEndian;
        }

    }
}
