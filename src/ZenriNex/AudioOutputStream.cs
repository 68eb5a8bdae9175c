namespace ZenriNex
{
    /// <summary>
    /// Adds format and frame length accessors to OutputStream; only the constructor sets the format.
    /// </summary>
    public class AudioOutputStream : OutputStream
    {
        protected AudioFormat format;

        protected long frameLength;

        protected long framePos;

        protected int frameSize;

        public AudioOutputStream(AudioFormat audioFormat, string file) : base(audioFormat, file)
        {
            format = audioFormat;
        }
        public AudioFormat getFormat()
        {
            return format;
        }
        public long getFrameLength()
        {
            return frameLength;
        }
    }
}
