/*
 * Offers a stream-style read API over FileRead. The constructor opens the file, receives its
 * format in wfx, and completes it as PCM with block align = channels × bits ÷ 8. Reads go through
 * FileRead.Read, so -1 marks the end of data; skip and available return 0, and mark and reset do
 * nothing.
 */
using System;

namespace QuaviNor.ZenriNex
{
	public class InputStream
	{
		public FileRead inputStream;
		public WAVEFORMATEX wfx;
		public int BufferSize = 1024;

		public InputStream(string file)
		{
			inputStream = new FileRead();
			wfx = new WAVEFORMATEX();
			inputStream.Open(file,
							out wfx.nAvgBytesPerSec,
							out wfx.nChannels,
							out wfx.nSamplesPerSec,
							out wfx.wBitsPerSample,
							out BufferSize);
			wfx.wFormatTag = 1; // PCM
			wfx.nBlockAlign = (UInt16)((wfx.nChannels * wfx.wBitsPerSample) / 8);
			inputStream.GetFileDuration();
		}

		public long getStreamLength()
		{
			// Bytes per second × duration ÷ 10,000,000; for example, 176400 × 20,000,000 ÷
			// 10,000,000 = 352800 bytes.
			return ((long)wfx.nAvgBytesPerSec * (long)inputStream.GetFileDuration() / 10000000L);
		}
		public int available()
		{
			return 0;
		}

		public void close()
		{
			inputStream.Close();
		}

		public void mark(int readlimit) { }

		private bool markSupported()
		{
			return false;
		}

		/// <summary>
		/// At end of data -1 is returned, as the reader gives.
		/// </summary>
		public int read()
		{
			byte[] b = new byte[1];
			return read(b) == -1 ? -1 : (b[0]);
		}
		
        public int read(byte[] b)
		{
			return read(b, 0, b.Length);
		}
		
        public int read(byte[] b, int off, int len)
		{
			return inputStream.Read(b, off, len);
		}
		
        public void reset() { }
		
		public long skip(long n)
		{
			return 0;
		}
	}
}
