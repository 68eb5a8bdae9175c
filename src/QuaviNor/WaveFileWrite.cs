/*
 * Forwards open, write and close to the shared native writer in Wave, returning the native open
 * result unchanged.
 */
namespace QuaviNor
{
	/// <summary>
	/// Summary description for WaveFileWrite.
	/// </summary>
	public class WaveFileWrite 
	{
		public int Open(uint deviceID, ref WAVEFORMATEX wfx)
		{
			return Wave.WaveWrite_Open(deviceID, ref wfx);
		}

		public void Write(byte[] data, int size)
		{
			Wave.WaveWrite_Write(data, size);
		}

		public void Close()
		{
			Wave.WaveWrite_Close();
		}
		
	}
}
