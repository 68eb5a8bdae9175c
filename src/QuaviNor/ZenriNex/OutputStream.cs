/*
 * Writes audio bytes to a file through FileWrite, which only the two-argument constructor opens
 * with the format's channels, rate and bits; after the parameterless constructor outStream stays
 * null, so write and close fail.
 */
namespace QuaviNor.ZenriNex
{
    public class OutputStream
    {
#region  Fields 

	public FileWrite outStream;
	public uint  BufferSize = 1024;

#endregion

#region Public Methods

	public OutputStream()
		{

		}

	public OutputStream(AudioFormat audioFormat, string file)
		{
		outStream = new FileWrite();
		outStream.Open(file,(ushort)audioFormat.getChannels(),(uint)audioFormat.getSampleRate(),(ushort)audioFormat.getSampleSizeInBits(),0);
		}

	public int  available()
		{
		return 0;
		}

	public void  close()
		{
		outStream.Close();
		}

	public void  mark(int readlimit)
		{
		}

	bool markSupported()
		{
		return false;
		}

	public int write(byte[] b)
		{
		return write(b, 0, b.Length);
		}

	public int write(byte[] b, int off, int len)
		{
		byte[] part = new byte[len];
		// FileWrite gets a fresh array starting at zero; off 1000 and len 100 on a 1024-byte b
		// throws here.
		System.Array.Copy(b, off, part, 0, len);
		outStream.Write(part, len);
		return len;
		}

	public void  reset()
		{
		}

	public long skip(long n)
		{
		return 0;
		}

	#endregion


    }
}
