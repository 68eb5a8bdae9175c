/*
 * Declares entry points into a native library for tone playback and a wave output writer. The
 * writer functions act on a single native writer that is reached without a handle, so Open, Write
 * and Close are expected in that order. The wrapper classes forward to these functions.
 */
using System.Runtime.InteropServices;

namespace QuaviNor
{
	/// <summary>
	/// Summary description for Wave.
	/// </summary>
	public sealed class Wave
	{
		/// <summary>
		/// The platform loader resolves this library on the first call, so a missing library raises
		/// DllNotFoundException there rather than at startup.
		/// </summary>
		private const string dll = "QuaviNor.Wave.dll";

		#region Tone
		[DllImport(dll)]
		public static extern int PlaySoundStart(uint id);

		[DllImport(dll)]
		public static extern void PlaySoundStop();

		[DllImport(dll)]
		public static extern void PlaySoundSetFrequency(int iFreq);
		#endregion

		/// <summary>
		/// Both wrapper classes hand the native return value on to their caller.
		/// </summary>
		[DllImport(dll)]
		public static extern int WaveWrite_Open(uint id, ref WAVEFORMATEX wfx);

		[DllImport(dll)]
		public static extern int WaveWrite_UpdateDevice(uint id);

		/// <summary>
		/// The array reaches native code as a pointer, so size is the only length the native side
		/// receives.
		/// </summary>
		[DllImport(dll)]
		public static extern void WaveWrite_Write(byte[] buffer, int size);

		[DllImport(dll)]
		public static extern void WaveWrite_Close();

		[DllImport(dll)]
		public static extern void WaveWrite_GoLive();

		[DllImport(dll)]
		public static extern void WaveWrite_SetBufferCounter(long count);

		[DllImport(dll)]
		public static extern long WaveWrite_GetBufferCounter();

		[DllImport(dll)]
		public static extern void WaveWrite_Pause();

		[DllImport(dll)]
		public static extern void WaveWrite_Restart();

	}
}
