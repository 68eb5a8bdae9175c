namespace ZenriNex
{
    /// <summary>
    /// Adds format and frame length accessors to OutputStream; nothing here sets them.
    /// </summary>
    public class AudioOutputStream : OutputStream
    {
        protected AudioFormat format;

        protected long frameLength;

        protected long framePos;

        protected int frameSize;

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
