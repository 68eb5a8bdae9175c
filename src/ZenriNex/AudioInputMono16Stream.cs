/*
 * Reads a sound file through QuaviNor.FileRead and delivers its samples as 16-bit values, mixing
 * two channels down to one. Open fills a WAVEFORMATEX from the file's header and builds a format
 * that always states 16-bit mono, whatever the file holds. The reads convert 8- or 16-bit data as
 * they go. The reader and the header fields are set only in Open, so it must return 0 before any
 * read; the Loop variants use the reader's looping call.
 */
using System;

namespace ZenriNex
{
    public class AudioInputMono16Stream
    {
        protected AudioFormat audioFormat;

        protected long frameLength;

        protected long framePos;

        protected int frameSize;

        public int BufferSize;

        private QuaviNor.FileRead fileReader;

        private QuaviNor.WAVEFORMATEX wfx;

        public AudioInputMono16Stream(String audioFile)
        {
            Open(audioFile);

        }
        public AudioInputMono16Stream()
        {
        }


        /// <summary>
        /// Returns the reader's code. Only 0 builds the format; any other value leaves audioFormat
        /// as it was.
        /// </summary>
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
                wfx.nBlockAlign = (UInt16)(wfx.nChannels * wfx.wBitsPerSample / 8);
                // A delivered frame is one 16-bit sample, so 2 bytes, whatever the file's own
                // block align is.
                frameSize = 2;
                audioFormat = new AudioFormat((int)wfx.nSamplesPerSec,
                16, 1, frameSize,
                (int)wfx.nSamplesPerSec, false);
            }
            return ret;
        }

        public AudioFormat getFormat()
        {
            return audioFormat;
        }
        /// <summary>
        /// Multiplies the byte rate by the reader's duration before dividing by 10,000,000, so
        /// truncation happens once. For example, 88,200 with a duration of 20,000,000 gives
        /// 176,400.
        /// </summary>
        public long getStreamLength()
        {
            return (wfx.nAvgBytesPerSec * (long)fileReader.GetFileDuration()) / 10000000;
        }
        public void close()
        {
            fileReader.Close();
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
        /// モノラル音声データを読み込む
        /// </summary>
        /// <param name="dd">dd配列</param>
        /// <param name="off">オフセット</param>
        /// <param name="samples">サンプル数</param>
        public int ReadInt16Mono(Int16[] dd, int off, int samples)
        {
            // For stereo, reads twice the count of interleaved values into a scratch buffer and
            // averages each left/right pair in int. For example, 1000 and -201 give 399.
            if (wfx.nChannels == 2)
            {
                Int16[] ddBfr = new Int16[samples * 2];
                int ret = ReadInt16(ddBfr, 0, samples * 2);
                // Only the pairs read are mixed.
                for (int i = 0; i < ret / 2; i++)
                {
                    dd[i + off] = (Int16)((ddBfr[2 * i] + ddBfr[2 * i + 1]) / 2);
                }
                // The interleaved count is halved to give mono samples; -1 from ReadInt16 stays -1.
                return ret == -1 ? -1 : ret / 2;
            }
            else
            {
                return ReadInt16(dd, off, samples);
            }
        }
        /// <summary>
        /// Same downmix over the looping read. The scratch buffer is sized from dd.Length and is
        /// filled with samples*2 values, so samples must not exceed dd.Length.
        /// </summary>
        public int LoopReadInt16Mono(Int16[] dd, int off, int samples)
        {
            if (wfx.nChannels == 2)
            {
                Int16[] ddBfr = new Int16[dd.Length * 2];
                int ret = LoopReadInt16(ddBfr, 0, samples * 2);
                // Stopping at ret - 1 skips an unpaired last value, and a -1 result runs no pass.
                for (int i = 0; i < ret - 1; i = i + 2)
                {
                    dd[i / 2 + off] = (Int16)((ddBfr[i] + ddBfr[i + 1]) / 2);
                }
                return ret == -1 ? -1 : ret / 2;
            }
            else
            {
                return LoopReadInt16(dd, off, samples);
            }
        }

        /// <summary>
        /// Reads values of the file's own sample size into dd from off. Returns the count
        /// converted, or -1 for a non-positive count or when no bytes came back.
        /// </summary>
        public int ReadInt16(Int16[] dd, int off, int samples)
        {
            //サンプル数
            if (samples <= 0) return -1;

            //1Byte/2Byte
            int devisor = wfx.wBitsPerSample / 8;
            //読み取るバッファ幅
            int len = wfx.wBitsPerSample / 8 * samples;

            byte[] ddBefore = new byte[len];

            int ret = 0; int oldret = 0; int readableByte = len;
            // The reader may return fewer bytes than asked, so reads repeat until the buffer is
            // full or the reader returns 0 or less.
            while (readableByte > 0)
            {
                ret = fileReader.Read(ddBefore, oldret, readableByte); if (ret <= 0) break;
                oldret = oldret + ret; readableByte = readableByte - ret;
            }
            // A trailing partial sample is dropped: 5 bytes of 16-bit data give 2 samples.
            int size = oldret / devisor;
            for (int i = 0; i < size; i++)
            {
                if (wfx.wBitsPerSample == 16)
                {
                    dd[i + off] = System.BitConverter.ToInt16(ddBefore, 2 * i);
                }
                if (wfx.wBitsPerSample == 8)
                {
                    // An unsigned 8-bit byte is centred on 128 and scaled to the 16-bit range.
                    dd[i + off] = (Int16)((ddBefore[i] - 128) << 8);
                }
            }
            // This test comes after conversion, so an empty read writes nothing into dd.
            if (oldret == 0) return -1;
            return size;
        }
        public int LoopReadInt16(Int16[] dd, int off, int samples)
        {
            //サンプル数
            if (samples <= 0) return -1;


            int ch = wfx.wBitsPerSample / 8;
            int len = ch * samples;

            byte[] ddBefore = new byte[len];

            int ret = 0; int oldret = 0; int readableByte = len;
            // Loops until the full byte count is gathered, relying on the looping reader to wrap
            // at end of file; it gives nothing only when there is no data.
            while (readableByte > 0)
            {
                ret = fileReader.LoopRead(ddBefore, oldret, readableByte); if (ret <= 0) break;
                oldret = oldret + ret; readableByte = readableByte - ret;
            }
            if (oldret == 0) return -1;

            // Decodes every requested sample, even if fewer bytes arrived. Positions that were not
            // read decode as zero from the new buffer.
            for (int i = 0; i < samples; i++)
            {
                if (wfx.wBitsPerSample == 16)
                {
                    dd[i + off] = BitConverter.ToInt16(ddBefore, 2*i);
                }
                if (wfx.wBitsPerSample == 8)
                {
                    dd[i + off] = (Int16)((ddBefore[i] - 128) << 8);
                }
            }
            return samples;

        }
    }
}
