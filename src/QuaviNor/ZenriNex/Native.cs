/*
 * Declares entry points into a native audio input and output library: setup and teardown, device
 * counts and defaults, opening an input or output line with a full sample format, moving bytes
 * through it between start and stop, and computing peaks from a byte buffer into an int array.
 * None of the calls take a line handle, so read, write, start, stop and close act on the line the
 * library last opened.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace QuaviNor.ZenriNex
{
	/// <summary>
    /// Native Functions
    /// </summary>
	public class Native
	{
        private const string dll = "ZenriNex.dll";

        [DllImport("ZenriNex.dll")]
        public static extern int Initialize();
        [DllImport("ZenriNex.dll")]
        public static extern int Terminate();
        [DllImport("ZenriNex.dll")]
        public static extern int GetDeviceCount();
        [DllImport("ZenriNex.dll")]
        public static extern int GetDefaultInputDevice();
        [DllImport("ZenriNex.dll")]
        public static extern int GetDefaultOutputDevice();
        [DllImport("ZenriNex.dll")]
        public static extern void InputLineOpen(int Device, int Encoding, int FrameRate, int BitsPerSample, int Channels, int FrameSize, int SampleRate, bool isBigEndian, int BufferSize);
        [DllImport("ZenriNex.dll")]
        public static extern void OutputLineOpen(int Device, int Encoding, int FrameRate, int BitsPerSample, int Channels, int FrameSize, int SampleRate, bool isBigEndian, int BufferSize);
        [DllImport("ZenriNex.dll")]
        public static extern void close();
        [DllImport("ZenriNex.dll")]
        public static extern int read(byte[] buffer, int offset, int length);
        [DllImport("ZenriNex.dll")]
        public static extern int write(byte[] buffer, int offset, int length);
        [DllImport("ZenriNex.dll")]
        public static extern void start();
        [DllImport("ZenriNex.dll")]
        public static extern void stop();
        /// <summary>
        /// nBytesRead bounds how much of inBuffer is scanned; GetPeaks takes a flag argument that
        /// GetPeaks2 does not.
        /// </summary>
        [DllImport("ZenriNex.dll")]
        public static extern void GetPeaks(byte[] inBuffer, int nBytesRead, int[] outPeaks, int flag);
        [DllImport("ZenriNex.dll")]
        public static extern void GetPeaks2(byte[] inBuffer, int nBytesRead, int[] outPeaks);
	}
}
