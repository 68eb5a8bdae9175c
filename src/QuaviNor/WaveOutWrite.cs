namespace QuaviNor
{
	/// <summary>
	/// Summary description for WaveOutWrite.
	/// </summary>
	public class WaveOutWrite
	{
		/// <summary>
		/// Returns the code of the native open, so a failed open is reported to the caller.
		/// </summary>
		public int Open(uint deviceID, ref WAVEFORMATEX wfx)
		{
			return Wave.WaveWrite_Open(deviceID, ref wfx);
		}
		public void UpdateDevice(uint deviceID)
		{
			Wave.WaveWrite_UpdateDevice(deviceID);
		}

		/// <summary>
		/// Only the first size bytes of data are handed to the native side, so size must not exceed
		/// data.Length.
		/// </summary>
		public void Write(byte[] data, int size)
		{
			Wave.WaveWrite_Write(data, size);
		}

		public void Close()
		{
			Wave.WaveWrite_Close();
		}

		public void GoLive()
		{
			Wave.WaveWrite_GoLive();
		}

		public void SetBufferCounter(long count)
		{
			Wave.WaveWrite_SetBufferCounter(count);
		}

		public long GetBufferCounter()
		{
			return Wave.WaveWrite_GetBufferCounter();
		}

		public void Pause()
		{
			Wave.WaveWrite_Pause();
		}

		public void Restart()
		{
			Wave.WaveWrite_Restart();
		}

	}
}
