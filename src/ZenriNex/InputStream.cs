/*
 * Opens a sound file for raw byte reads and keeps its header values in a public WAVEFORMATEX. The
 * constructor opens the file and fills those fields; read and getStreamLength use the reader
 * afterwards. The other stream-style calls do nothing or return 0 or false.
 */
using System;

namespace ZenriNex
{
    public class InputStream
    {
        public QuaviNor.FileRead inputStream;

        public QuaviNor.WAVEFORMATEX wfx;
        public int BufferSize = 1024;

        public InputStream(String file)
        {
            inputStream = new QuaviNor.FileRead();
            wfx = new QuaviNor.WAVEFORMATEX();

            // The block below runs whatever Open returns. BufferSize's initial 1024 is replaced by
            // the reader's out value.
            inputStream.Open(file, out wfx.nAvgBytesPerSec,
                out wfx.nChannels,
                out wfx.nSamplesPerSec,
                out wfx.wBitsPerSample, out BufferSize);
            {
                wfx.wFormatTag = 1;
                wfx.nBlockAlign = (UInt16)(wfx.nChannels * wfx.wBitsPerSample / 8);
                UInt64 duration = inputStream.GetFileDuration();

            }

        }

        public long getStreamLength()
        {
            // Multiplies the byte rate by the duration, then divides by 10,000,000.
            return (wfx.nAvgBytesPerSec * (long)inputStream.GetFileDuration()) / 10000000;
        }

        public int available()
        {
            return 0;
        }
        public void close()
        {
            inputStream.Close();
        }
        public void mark(int readlimit)
        {
        }
        bool markSupported()
        {
            return false;
        }
        public int read()
        {
            byte[] one = new byte[1];
            // -1 at end of data, as the reader gives.
            return read(one) == -1 ? -1 : one[0];
        }
        public int read(byte[] b)
        {
            return read(b, 0, b.Length);
        }
        public int read(byte[] b, int off, int len)
        {
            return inputStream.Read(b, off, len);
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
