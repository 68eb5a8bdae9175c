/*
 * Event payload classes that keep their constructor arguments in public fields. YProfileBasic
 * sends YEventTextArgs with its message events and YEventProgressArgs with its update events.
 */
using System;

namespace QuaviNor
{
	public class YEventTextArgs : EventArgs
	{
		public string text;
		public object o;

		public YEventTextArgs(object o, string text)
		{
			this.o = o;
			this.text = text;
		}
	}

	public class YEventProgressArgs : EventArgs
	{
		public int progress;
		/// <summary>
		/// Starts empty, so the one-argument constructor leaves a non-null name.
		/// </summary>
		public string progressname = string.Empty;

		public YEventProgressArgs(int progress)
		{
			this.progress = progress;
		}

		public YEventProgressArgs(int progress, string progressname)
		{
			this.progress = progress;
			this.progressname = progressname;
		}
	}

	public class YEventWaveOutDoneArgs : EventArgs
	{
		public long p1;
		public long p2;
		public long p3;

		public YEventWaveOutDoneArgs(long p1, long p2, long p3)
		{
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
		}
	}

	public class YEventWaveInDataArgs : EventArgs
	{
		public byte[] p1;
		public int p2;
		public CallBackParam p3;

		/// <summary>
		/// Leaves every field at its default, so p1 stays null until it is assigned.
		/// </summary>
		public YEventWaveInDataArgs()
		{
		}

		/// <summary>
		/// The ref argument is only read into p3; the caller's variable is never written.
		/// </summary>
		public YEventWaveInDataArgs(byte[] p1, int p2, ref CallBackParam p3)
		{
			this.p1 = p1;
			this.p2 = p2;
			this.p3 = p3;
		}
	}
}
