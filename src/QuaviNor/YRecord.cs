/*
 * Records audio from a Recorder into an OutputStream file on a background thread. The constructor
 * opens the output file at once. Start runs RecordLoop through a YSil built from Run; the loop
 * reads chunks of about a thirtieth of a second and swaps byte order for 16-bit big-endian
 * formats. It writes each chunk until Stop sets the flag or the recorder returns -1, then closes
 * the recorder and the file and signals the profile's done event.
 */
using System;
using System.Threading;
using QuaviNor.ZenriNex;

namespace QuaviNor
{
	public class YRecord : QuaviNor.YRunnable
	{
		private YSil sil;
		private YProfile profile;
		
		private long fileLength = 1L;

		private long fileWriteLength;
		private int[] VU;
		private bool stop;

		public Boolean bBigEndian = false;
		
		private AudioFormat audioFormat;
		private Recorder recorder;
		
		OutputStream fileWrite = null;
		
		public YRecord(YProfile profile, AudioFormat audioFormat, String file)
		{
			this.profile = profile;
			this.audioFormat = audioFormat;
			VU = new int[2];
			FileOpen(file);
		}
		
		public void Run()
		{
			RecordLoop();
		}
		
		private void FileOpen(String file)
		{
			fileWrite = new OutputStream(audioFormat, file);
		}

		private void RecordLoop()
		{
			recorder = new Recorder();
			
            int n = 0;
			// For example, 4-byte frames at 44100 Hz give 4 × (44100 ÷ 30) = 4 × 1470 = 5880
			// bytes.
			int maxFrame = audioFormat.getFrameSize() * (audioFormat.getSampleRate() / 30);
            byte[] tempData = new byte[maxFrame];
			recorder.open(-1,
						audioFormat.getChannels(),
						audioFormat.getSampleRate(),
						audioFormat.getSampleSizeInBits());
			recorder.start();

			while (!stop && n != -1)
			{
				n = recorder.readBLIO(tempData);
				
				if (n > 0)
				{
					fileWriteLength += n;
					if (audioFormat.isBigEndian() && audioFormat.getSampleSizeInBits() == 16)
                        YAPI.SwapLittleBigStream(tempData);
					fileWrite.write(tempData, 0, n);
				}
			}

			recorder.close();
			recorder.Dispose();
			
			fileWrite.close();
			profile.Send_DoneEvent();
		}
		
		public int getProgress()
		{
			return 0;
		}
		
		public void Start()
		{
			sil = new YSil(new ThreadStart(Run));
			sil.Start();
		}
		
		/// <summary>
		/// Only the first call acts; later calls return at once.
		/// </summary>
		public void Stop()
		{
			if (stop)
				return ;
			// Before Start's thread has created the recorder, the flag alone ends the loop at once.
			stop = true;
            if (recorder != null) recorder.stop();
        }
	}
}
