/*
 * Opens a file for writing with a format's channel count, sample rate and sample size, then passes
 * byte ranges to QuaviNor.FileWrite. The parameterless constructor leaves outStream null, so only
 * the other constructor allows writes.
 */
using System;

namespace ZenriNex
{
    /// <summary>
    /// Writes sound data to a file through QuaviNor.FileWrite.
    /// </summary>
    public class OutputStream
    {
        public QuaviNor.FileWrite outStream;

        public UInt32 BufferSize = 1024;

        public OutputStream()
        {
        }
        public OutputStream(AudioFormat audioFormat,String file)
        {
            outStream = new QuaviNor.FileWrite();
            outStream.Open(file,(ushort) audioFormat.getChannels(),(uint) audioFormat.getSampleRate(),(ushort) audioFormat.getSampleSizeInBits(),0);

        }
        public int available()
        {
            return 0;
        }
        public void close()
        {
            outStream.Close();
        }
        public void mark(int readlimit)
        {
        }
        bool markSupported()
        {
            return false;
        }
        public int write(byte[] b)
        {
            return write(b, 0, b.Length);
        }
        public int write(byte[] b, int off, int len)
        {
            // len is reported as written.
            byte[] part = new byte[len];
            // The writer takes an array and a length but no offset, so the range is copied out
            // first: off=4 and len=8 writes b[4] through b[11].
            Array.Copy(b, off, part, 0, len);
            outStream.Write(part, len);
            return len;
        }
        public void reset()
        {

        }
        public long skip(long n)
        {
            return 0;

        }
    }
}
