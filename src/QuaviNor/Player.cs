/*
 * Wraps a player kept inside NativeSound: the constructor creates it and registers two callbacks,
 * and every other method forwards straight to static NativeSound calls with no handle, so the
 * player's state lives there, not here. The callbacks turn wave-out close and done notifications
 * into Notify_CloseEvent and Notify_DoneEvent. Dispose deletes the player.
 */
using System;

namespace QuaviNor
{
	public sealed class Player
	{
		public event EventHandler Notify_CloseEvent;
		public event EventHandler Notify_DoneEvent;

		/// <summary>
		/// These fields keep both delegates reachable for this object's lifetime after they are
		/// passed to NativeSound.
		/// </summary>
		private CALLBACK dgClose;
		private CALLBACK dgDone;
		
		// Constructor
		public Player(YProfile profile)
		{
			dgClose = new CALLBACK(WaveOutClose);
			dgDone = new CALLBACK(WaveOutDone);

			NativeSound.PlayerCreate();
			// Registration follows PlayerCreate, so the callbacks attach to the newly created
			// player.
			NativeSound.PlayerWaveOutCloseCallBack(dgClose);
			NativeSound.PlayerWaveOutDoneCallBack(dgDone);
		}

		public void Dispose()
		{
			NativeSound.PlayerDelete();
		}

	
		/// <summary>
		/// Raised only when a subscriber exists; the three raw values travel in
		/// YEventWaveOutDoneArgs.
		/// </summary>
		private void WaveOutDone(long p1, long p2, long p3)
		{
			if (Notify_DoneEvent != null)
			{
				YEventWaveOutDoneArgs e = new YEventWaveOutDoneArgs(p1, p2, p3);
				Notify_DoneEvent(this, e);
			}
		}

		/// <summary>
		/// The close arguments are dropped and subscribers get EventArgs.Empty.
		/// </summary>
		private void WaveOutClose(long p1, long p2, long p3)
		{
			if (Notify_CloseEvent != null)
			{
				Notify_CloseEvent(this, EventArgs.Empty);
			}
		}

		public void Close()
		{
			NativeSound.PlayerClose();
		}

		public void Stop()
		{
			NativeSound.PlayerStop();
		}

		public void Pause()
		{
			NativeSound.PlayerPause();
		}

		public int OpenVOXFile(String filename)
		{
			return NativeSound.PlayerOpenVOXFile(filename);
		}

		public int OpenWAVFile(String filename)
		{
			return NativeSound.PlayerOpenWAVFile(filename);
		}

		public int OpenWMAMP3File(String filename)
		{
			return NativeSound.PlayerOpenWMAMP3File(filename);
		}

		public int GetBitrate()
		{
			return NativeSound.PlayerGetBitrate();
		}

		public int GetChannel()
		{
			return NativeSound.PlayerGetChannel();
		}

		public int GetBitsPerSample()
		{
			return NativeSound.PlayerGetBitsPerSample();
		}

		public int GetSamplesPerSec()
		{
			return NativeSound.PlayerGetSamplesPerSec();
		}

		public long GetSampleTime()
		{
			return NativeSound.PlayerGetSampleTime();
		}

		public long GetFileDuration()
		{
			return NativeSound.PlayerGetFileDuration();
		}

		public int Start(UInt64 cnsStart, UInt64 cnsDuration)
		{
			return NativeSound.PlayerStart(cnsStart, cnsDuration);
		}

		/// <summary>
		/// Same as Start, except that deviceID is passed through as well.
		/// </summary>
		public int Start2(UInt32 deviceID, UInt64 cnsStart, UInt64 cnsDuration)
		{
			return NativeSound.PlayerStart2(deviceID, cnsStart, cnsDuration);
		}
	}
}
