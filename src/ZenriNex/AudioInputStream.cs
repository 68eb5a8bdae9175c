/*
 * Reads a sound file's raw bytes and 16-bit samples, with plain and looping variants, and reports
 * its length and buffer size. The format that Open builds keeps the file's own sample size,
 * channel count and block align. available, mark, markSupported, reset and skip do nothing or
 * return 0 or false, and they never touch the reader.
 */
using System;

namespace ZenriNex
{
    /// <summary>
    /// Wraps a QuaviNor.FileRead and exposes the file's format as an AudioFormat; Open must succeed
    /// before any read or length call.
    /// </summary>
    public class AudioInputStream
    {
        protected AudioFormat audioFormat;

        protected long frameLength;

        protected long framePos;

        protected int frameSize;

        private int BufferSize;

        private QuaviNor.FileRead fileReader;

        public QuaviNor.WAVEFORMATEX wfx;

        public AudioInputStream(String audioFile)
        {
            Open(audioFile);

        }
        public AudioInputStream()
        {
        }

        //0なら成功

        public int Open(String audioFile)
        {
            int ret = 0;
            fileReader = new QuaviNor.FileRead();
            wfx = new QuaviNor.WAVEFORMATEX();

            ret = fileReader.Open(audioFile, out wfx.nAvgBytesPerSec,
                out wfx.nChannels,
                out wfx.nSamplesPerSec,
                out wfx.wBitsPerSample, out BufferSize);

            if (ret == 0)
            {
                wfx.wFormatTag = 1;
                // Block align is bytes per frame and becomes the format's frame size: 2 channels
                // of 16 bits give 4.
                wfx.nBlockAlign = (UInt16)(wfx.nChannels * wfx.wBitsPerSample / 8);
                audioFormat = new AudioFormat((int)wfx.nSamplesPerSec,
                    wfx.wBitsPerSample, wfx.nChannels, wfx.nBlockAlign, (int)wfx.nSamplesPerSec, false);
            }
            return ret;
        }

        public AudioFormat getFormat()
        {
            return audioFormat;
        }
        public long getFrameLength()
        {
            return frameLength;
        }
        public int getBufferSize()
        {
            return BufferSize;
        }
        /// <summary>
        /// Multiplies the byte rate by the reader's duration and then divides by 10,000,000, so
        /// only one truncation occurs.
        /// </summary>
        public long getStreamLength()
        {
            return (wfx.nAvgBytesPerSec * (long)fileReader.GetFileDuration()) / 10000000;
        }
        public UInt64 GetFileDuration()
        {
            return fileReader.GetFileDuration();
        }
        public int available()
        {
            return 0;
        }
        public void close()
        {
            fileReader.Close();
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
            return fileReader.Read(b, off, len);
        }
        /// <summary>
        /// Treats the data as 16-bit whatever the header says: len samples means len*2 bytes,
        /// gathered by repeated reads. The scratch buffer is dd.Length*2 bytes, so len must not
        /// exceed dd.Length.
        /// </summary>
        public int ReadInt16(Int16[] dd, int off, int len)
        {
            //サンプル数
            if (len <= 0) return -1;

            byte[] ddBefore = new byte[dd.Length * 2];

            int ret = 0; int oldret = 0; int readableByte = len * 2;
            while (readableByte > 0)
            {
                ret = fileReader.Read(ddBefore, oldret, readableByte); if (ret <= 0) break;
                oldret = oldret + ret; readableByte = readableByte - ret;
            }

            // An odd trailing byte is dropped: 7 bytes give 3 samples.
            for (int i = 0; i < oldret / 2; i++)
            {
                dd[i + off] = BitConverter.ToInt16(ddBefore, 2 * i);
            }
            if (oldret == 0) return -1;
            return oldret / 2;
        }
        /// <summary>
        /// Reads ddlen*2 bytes at position ddoff*2 and passes the whole buffer to
        /// QuaviNor.YAPI.Double2Byte. It then copies ret/2 values from index ddoff of the result
        /// into dd. Only -1 is passed through; 100 bytes give 50.
        /// </summary>
        public int ReadDouble(double[] dd, int ddoff, int ddlen)
        {
            byte[] ddBefore = new byte[dd.Length * 2];
            int ret = fileReader.Read(ddBefore, ddoff * 2, ddlen * 2);
            if (ret == -1)
            {
                return ret;
            }
            System.Array.Copy(QuaviNor.YAPI.Double2Byte(ddBefore, ddBefore.Length), ddoff, dd, ddoff, ret / 2);
            return ret / 2;
        }
        /// <summary>
        /// Goes straight to the reader's looping call, which LoopReadInt16 also uses.
        /// </summary>
        public int LoopRead(byte[] b, int off, int len)
        {
            return fileReader.LoopRead(b, off, len);
        }
        /// <summary>
        /// The looping reader wraps at end of file, so len samples are returned; -1 when the file
        /// has no data.
        /// </summary>
        public int LoopReadInt16(Int16[] dd, int off, int len)
        {
            //サンプル数
            if (len <= 0) return -1;

            byte[] ddBefore = new byte[dd.Length * 2];

            int ret = 0; int oldret = 0; int readableByte = len * 2;
            while (readableByte > 0)
            {
                ret = fileReader.LoopRead(ddBefore, oldret, readableByte); if (ret <= 0) break;
                oldret = oldret + ret; readableByte = readableByte - ret;
            }
            // After this test, len samples are decoded even if fewer bytes arrived, and the
            // missing ones come out as zero.
            if (oldret == 0) return -1;

            for (int i = 0; i < len; i++)
            {
                dd[i + off] = BitConverter.ToInt16(ddBefore, 2 * i);
            }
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
