namespace QuaviNor
{
	public sealed class YLineIn
	{
		private bool bRunning;
		// Kept while the native stream may call it.
		private QuaviNor.CALLBACKBUFFER dgWaveInData;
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
		// The delegate is passed to native code, so the field keeps it referenced while the stream runs.
		this.dgWaveInData = dgWaveInData;
		NativeSound.InputStreamDataCallBack(dgWaveInData);
		}

	};
	
}
