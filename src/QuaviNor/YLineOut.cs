/*
 * Wraps the NativeSound output stream as a line that is opened, started and written to. The
 * constructor initialises the stream and Dispose terminates it. Both open and close clear the
 * running flag, so after open nothing reaches the device until start is called, and write drops
 * buffers while the line is stopped.
 */
namespace QuaviNor
{
	//To play sound using a SourceDataLine object, you need to obtain a source data line, open it, and start it.
	public sealed class YLineOut
	{
		bool bRunning;

        #region *===Constructor===
        public YLineOut()
		{
			NativeSound.InitializeOutputStream();
		}
        #endregion

        #region *===Dispose===
        public void Dispose(){
			NativeSound.TerminateOutputStream();
		}
        #endregion

        #region *===open===
        public int open(int uDeviceId,int nChannels, int nSamplesPerSec, int nBitsPerSample, int bufferLength)
		{
			bRunning=false;
			NativeSound.OpenOutputStream(uDeviceId, nChannels, nSamplesPerSec, nBitsPerSample,bufferLength);
			return 1;
		}
        #endregion

        #region *===close===
        public void close()
		{
			bRunning=false;
			NativeSound.CloseOutputStream();
        }
        #endregion

        #region *===start===
        public void start()
		{
			bRunning=true;
		}
        #endregion

        #region *===stop===
        public void stop()
		{
			bRunning=false;
		}
        #endregion

        #region *===write===
        public void write(byte[] buffer)
        {
			if(bRunning){
				NativeSound.OutputStreamDataWrite(buffer,buffer.Length);
			}
        }
        #endregion
	}
}
