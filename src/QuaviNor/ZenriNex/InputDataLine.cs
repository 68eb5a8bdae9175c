/*
 * Records audio through a Recorder that open creates from the format's channels, sample rate and
 * sample size; open must run before start, read, stop or close, and close also disposes it.
 */
namespace QuaviNor.ZenriNex
{
    public class InputDataLine
    {
	
	private Recorder recorder;
	
	public void open(AudioFormat audioFormat, int bufferSize)
		{
		recorder = new Recorder();
		recorder.open(-1, audioFormat.getChannels(), audioFormat.getSampleRate(),audioFormat.getSampleSizeInBits() );
		}

	public void start()
		{
		recorder.start();
		}
		

	public int read(byte[] b, int off, int len)
		{
		// The return value is whatever readBLIO reports.
		byte[] part = new byte[len];
		int ret = recorder.readBLIO(part);
		// Bytes land in b from off onward, and only when ret is positive.
		if (ret > 0) System.Array.Copy(part, 0, b, off, ret);
		return ret;
		}
		
	public void stop()
		{
		recorder.stop();
		}

	public void close()
		{
		recorder.close();
		recorder.Dispose();
		}

    }
    public class SourceDataLine : global::ZenriNex.OutputDataLine
	{
	}
}
