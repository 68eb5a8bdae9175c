/*
 * Reads decoded audio through FileRead in two forms. AudioInputStream reports the file's own
 * format and returns bytes or 16-bit samples, either stopping at the end or, through the Loop
 * methods, wrapping back to the start. AudioInputMono16Stream always reports 16-bit mono at the
 * file's rate and converts as it reads: 8-bit samples are widened and stereo pairs are averaged.
 * Open creates the reader and, when FileRead returns 0, the format; every other call depends on
 * both.
 */
using System;
using System.IO;

namespace QuaviNor.ZenriNex
{
    public class AudioInputStream
    {
		protected AudioFormat audioFormat;
        protected long frameLength;
        protected long framePos;
        protected int frameSize;

		/// <summary>
		/// Filled by FileRead.Open; the reads here do not use it.
		/// </summary>
		int BufferSize;
		FileRead fileReader;
		public WAVEFORMATEX wfx;

		#region * Constructor

        public AudioInputStream(string audioFile)
		{
			Open(audioFile);
		}
       
		public AudioInputStream(){}

		#endregion
		#region *  Public Methond

		public int Open(string audioFile)
		{
			int ret=0;
			fileReader = new FileRead();

			wfx=new WAVEFORMATEX();

			// FileRead fills the rate, channels, bits and bytes per second; the format tag and
			// block align are derived below.
			ret=fileReader.Open(audioFile,
				out wfx.nAvgBytesPerSec,
				out wfx.nChannels,
				out wfx.nSamplesPerSec,
				out wfx.wBitsPerSample,
				out BufferSize);

			if(ret==0)
			{
				wfx.wFormatTag=1;
				// For example, 16-bit stereo gives a block align of 2*16/8 = 4 bytes.
				wfx.nBlockAlign=(ushort)((wfx.nChannels)*(wfx.wBitsPerSample)/8);
				audioFormat = new AudioFormat((int)wfx.nSamplesPerSec,
					wfx.wBitsPerSample, 
					wfx.nChannels, 
					wfx.nBlockAlign, 
					(int)wfx.nSamplesPerSec, 
					false);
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

        public long getStreamLength()
		{
			// Treats the duration as 100-nanosecond units: 176400 bytes per second for 30 s
			// (300000000 units) gives 5292000 bytes.
			return (long)(wfx.nAvgBytesPerSec * fileReader.GetFileDuration()) / (10*1000*1000);
		}

        public ulong GetFileDuration()
        {
            return fileReader.GetFileDuration();
        }

		public int available()
		{
			// Always 0, so it cannot be used to size reads.
			return 0;
		}

       
		public void close()
		{
			fileReader.Close();
		}

        public void mark(int readlimit)
		{

		}

        private bool markSupported()
		{
			return false;
		}

       
		public int read()
		{
			byte [] readBuff = new byte[1];
			// -1 at end of data, as the reader gives.
			return this.read(readBuff) == -1 ? -1 : readBuff[0];
		}

       
		public int read(byte [] b)
		{
			return read(b, 0, b.Length);
		}


        public int read(byte[] b, int off, int len)
		{
			return fileReader.Read(b, off, len);
		}
        #region others
        /// <exception cref="IOException" >such as file access (e.g. disk i/o) problems.
        public	int ReadInt16(short[] dd, int off, int len)
		{
			if(len <= 0)  
				return -1;
					 
			// The byte buffer is sized from dd, so len must not exceed dd.Length, and off plus the
			// samples read must fit in dd.
			byte[] buffer = new byte[dd.Length*2];
			int ret=0;
			int total=0;
			int left=len*2;
			while(left > 0)
			{ 
				ret=fileReader.Read(buffer, total, left);
				// The loop stops at end of data or on a non-positive return. Only whole samples
				// are converted, so an odd last byte is dropped.
				if(ret<=0) break;
				total = total + ret;
				left = left - ret;
			}
			for(int i=0;i<(total/2);i++) 
			{ 
				dd[i+off]=BitConverter.ToInt16(buffer, 2*i);
			} 
			// Returns -1 when nothing was read, like the byte reads at end of data.
			if(total==0)
			{ 
				return -1;
			}
			return total/2;
		}

        /// <exception cref="IOException" >such as file access (e.g. disk i/o) problems.
    public	int ReadDouble(double[] dd, int ddoff, int ddlen)
		{  
			byte[] buffer = new byte[dd.Length*2];
			// Bytes land at offset ddoff*2, and the converted values are copied from index ddoff
			// to the same index in dd; a -1 from the reader is passed straight back.
			int ret=fileReader.Read(buffer, ddoff*2, ddlen*2);
			if(ret==-1)
			{
				return ret;
			}
			System.Array.Copy(YAPI.Double2Byte(buffer,buffer.Length), ddoff, dd, ddoff, ret/2);
			return ret/2;
		}

        /// <exception cref="IOException" >such as file access (e.g. disk i/o) problems.
        public	int LoopRead(byte []b, int off, int len)
		{
			return fileReader.LoopRead(b, off, len);
		}

        /// <exception cref="IOException" >such as file access (e.g. disk i/o) problems.
        public	int LoopReadInt16(short[] dd, int off, int len)
		{  
			if(len <= 0)  
				return -1;
					
					 
			byte[] buffer=new byte[dd.Length*2];
			int ret=0;
			int total=0;
			int left=len*2;
			// LoopRead wraps to the file start, so it gives nothing only when there is no data.
			while(left > 0)
			{ 
				ret=fileReader.LoopRead(buffer, total, left);
				if(ret<=0) break;
				total = total + ret;
				left = left - ret;
			} 
			if(total==0)
				return -1;
			// All len samples are written even after a short read; the unfilled part of the new
			// buffer is zero, so those samples come back as 0.
			for(int i=0;i<len;i++) 
			{ 
				dd[i+off]=BitConverter.ToInt16(buffer, 2*i);
			} 
		 
			// Returns len whenever any byte was read.
			return len;
		}

		
		public void reset()
		{ }

        public long skip(long n)
		{ 
			// Always 0: nothing is skipped.
			return 0;
		}

		#endregion
		#endregion
	}


    public class AudioInputMono16Stream 
    {
        protected AudioFormat audioFormat;
        protected long frameLength;
        protected long framePos;
        protected int frameSize;
        public int BufferSize;

        FileRead fileReader;
        WAVEFORMATEX wfx;
        #region * Constructor
        public AudioInputMono16Stream(string audioFile)
        {
            Open(audioFile);
        }

        public AudioInputMono16Stream()
        { }
        #endregion

        #region  *Methond
        public int Open(string audioFile)
        {
            int ret = 0;
            fileReader = new FileRead();
            wfx = new WAVEFORMATEX();

            ret = fileReader.Open(audioFile,
                out wfx.nAvgBytesPerSec,
                out wfx.nChannels,
                out wfx.nSamplesPerSec,
                out wfx.wBitsPerSample,
                out BufferSize);

            if (ret == 0)
            {
                wfx.wFormatTag = 1;
                wfx.nBlockAlign = (ushort)((wfx.nChannels) * (wfx.wBitsPerSample) / 8);
                // The reported format is 16-bit mono with a 2-byte frame, whatever the file holds;
                // the Int16 reads do the conversion, but the byte reads do not.
                frameSize = 2;
                audioFormat = new AudioFormat((int)wfx.nSamplesPerSec,
                    16,
                    1,
                    frameSize,
                    (int)wfx.nSamplesPerSec,
                    false);
            }

            return ret;
        }

        public AudioFormat getFormat()
        {
            return audioFormat;
        }

        public long getStreamLength()
        {
            return (long)(wfx.nAvgBytesPerSec * fileReader.GetFileDuration()) / (10 * 1000 * 1000);
        }


        public void close()
        {
            fileReader.Close();
        }
        #endregion


        // stereo channel mixer
        #region * Read Stereo
        public int read()
        {
            byte[] readBuff = new byte[1];
            return read(readBuff) == -1 ? -1 : readBuff[0];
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
        /// stereo file read
        /// </summary>
        /// <param name="samples"> read samples</param>
        public int ReadInt16Mono(short[] dd, int off, int samples)
        {
            if (wfx.nChannels == 2)
            {
                short[] ipbuffer= new short[samples*2];
                // For example, left 1000 and right -200 give 400. The sum is taken in int, so
                // 32767 and 32767 give 32767 without overflow.
                int ret= ReadInt16(ipbuffer, 0, (samples * 2));

                // Only the pairs read are mixed.
                for (int i = 0; i < ret / 2 ; i++)
                {
                    // mix stereo to 1 mono=(ch1+ch2)/2
                    dd[i + off] = (short)((ipbuffer[2*i+ 0] + ipbuffer[2*i+ 1])/2);
                }

                return ret == -1 ? -1 : (ret / 2);// return samples read
            }
            else
            {
                // Mono files pass straight through, and 8-bit mono is still widened by ReadInt16.
                return ReadInt16(dd, off, samples);
            }
        }
        #endregion

        #region *MonoRead
        public int LoopReadInt16Mono(short[] dd, int off, int samples)
        {   
            if (wfx.nChannels == 2)
            {
                // ss is sized from dd, so samples*2 must fit within dd.Length*2.
                short[] ss= new short[(dd.Length*2)];

                int ret = LoopReadInt16(ss, 0, samples*2);

                // Stepping by pairs up to ret-1 mixes each whole pair; when -1 is returned,
                // nothing is mixed.
                for (int i = 0; i < ret - 1; i += 2)
                {
                    dd[i / 2 + off] = (short)((ss[i] + ss[i + 1]) / 2);
                }
                return ret == -1 ? -1 : ret / 2;
            }
            else
            {
                return LoopReadInt16(dd, off, samples);
            }
        }
        #endregion

        // mono channel
        #region *Read Mono

        /// <summary>
        /// Mono file Read
        /// </summary>
        public int ReadInt16(short[] dd, int off, int samples)
        {
            if (samples <= 0)
                return -1;

            // For stereo this counts interleaved values, because ReadInt16Mono passes samples*2.
            int bytesize = (wfx.wBitsPerSample / 8) * samples;
            byte[] buffer = new byte[bytesize];
            int ret = 0;
            int total = 0;
            while (bytesize > 0)
            {
                ret = fileReader.Read(buffer, total, bytesize);
                if (ret <= 0) break;
                total = total + ret;
                bytesize = bytesize - ret;
            }

            // Counts whole samples only: 2001 bytes of 16-bit data give 1000 samples.
            int samplesRead = total / (wfx.wBitsPerSample / 8);
            for (int i = 0; i < samplesRead; i++)
            {
                // Only 16-bit and 8-bit data are converted; at 8 bits, 200 becomes 72<<8 = 18432
                // and 0 becomes -32768.
                if (wfx.wBitsPerSample == 16)
                {
                    dd[i + off] = BitConverter.ToInt16(buffer, 2 * i);
                }
                else if (wfx.wBitsPerSample == 8)
                {
                    // Unsigned 8-bit samples are centred on 128 and scaled to the 16-bit range.
                    dd[i + off] = (short)((buffer[i] - 128) << 8);
                }
            }

            // Returns -1 only when nothing was read; a short read returns the whole samples it
            // got.
            if (total == 0)
            {
                return -1;
            }

            return samplesRead;
        }




        public int LoopReadInt16(short[] dd, int off, int samples)
        {
            if (samples <= 0)
                return -1;

            // 8 KHz*2 bytes=16KB   8 KHz*1 bytes=8 KB
            // 44 KHz*2 bytes=88KB   44*1 bytes=44K
            int bytesPerSample = wfx.wBitsPerSample / 8;
            int bytesize = (bytesPerSample * samples);
            byte[] buffer = new byte[bytesize];
            int ret = 0;
            int total = 0;
            while (bytesize > 0)
            {
                ret = fileReader.LoopRead(buffer, total, bytesize);
                if (ret <= 0) break;
                total = total + ret;
                bytesize = bytesize - ret;
            }
            // Any data at all makes the call return samples.
            if (total == 0)
                return -1;

            // Every requested sample is converted even after a short read; unfilled zero bytes
            // give 0 at 16 bits but -32768 at 8 bits.
            for (int i = 0; i < samples; i++)
            {
                if (wfx.wBitsPerSample == 16)
                {
                    dd[i + off] = BitConverter.ToInt16(buffer, 2 * i);
                }
                else if(wfx.wBitsPerSample == 8)
                {
                    dd[i + off] = (short)((buffer[i] - 128) << 8);
                }
            }

            return samples;
        }
        #endregion
    }

}
