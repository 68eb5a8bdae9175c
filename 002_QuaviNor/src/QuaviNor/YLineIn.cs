namespace QuaviNor
{
	public sealed class YLineIn
	{
		private bool bRunning;
    #region public void()
    public YLineIn ()
        {
        // The native input stream is initialised on construction and terminated only in Dispose.
        NativeSound.InitializeInputStream();
        }
    public void Dispose()
        {
        NativeSound.TerminateInputStream();
        }
    #endregion
 
    public int open(int uDeviceId, int nChannels, int nSamplesPerSec, int nBitsPerSample)
        {
        bRunning = false;
        NativeSound.OpenInputStream(uDeviceId,nChannels,nSamplesPerSec,nBitsPerSample);
        return 1;
        }

    public void close()
        {
        NativeSound.CloseInputStream();
        }

    public void start()
        {
        // start and stop only toggle bRunning; they make no native call.
        bRunning = true;
        }
 
    public void stop()
        {
        bRunning = false;
        }
		
	public void SetCallbackFunction(QuaviNor.CALLBACKBUFFER dgWaveInData)
		{
		// The delegate is passed to native code, so it must stay referenced while the stream runs.
		NativeSound.InputStreamDataCallBack(dgWaveInData);
		}

	};
	
}
