/*
 * Declares the platform entry points the data line classes use: library start-up and shutdown,
 * device lookup, and opening an input or output line. It also covers byte transfer, start and
 * stop, and two peak routines. Each one binds by name to the export of the same name, with default
 * marshalling.
 */
using System.Runtime.InteropServices;

namespace ZenriNex
{
    /// <summary>
    /// P/Invoke entry points into ZenriNex.dll; the library keeps one open line, so calls are not
    /// tied to a handle.
    /// </summary>
    public class Native
    {
        /// <summary>
        /// The platform loads this library at the first call into any of these methods, not when
        /// the class loads.
        /// </summary>
        private const string dll = "ZenriNex.dll";

        [DllImport(dll)]
        public static extern int Initialize();
        [DllImport(dll)]
        public static extern int Terminate();

        [DllImport(dll)]
        public static extern int GetDeviceCount();
        [DllImport(dll)]
        public static extern int GetDefaultInputDevice();
        [DllImport(dll)]
        public static extern int GetDefaultOutputDevice();

        /// <summary>
        /// Encoding receives the value 0 from both data lines. By default, bool is marshalled as a
        /// 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(dll)]
        public static extern void InputLineOpen(int Device, int Encoding, int FrameRate, int BitsPerSample, int Channels,
           int FrameSize, int SampleRate, bool isBigEndian, int BufferSize);
        [DllImport(dll)]
        public static extern void OutputLineOpen(int Device, int Encoding, int FrameRate, int BitsPerSample, int Channels,
int FrameSize, int SampleRate, bool isBigEndian, int BufferSize);
        [DllImport(dll)]
        public static extern void close();
        [DllImport(dll)]
        public static extern int read(byte[] buffer, int offset, int length);
        [DllImport(dll)]
        public static extern int write(byte[] buffer, int offset, int length);
        [DllImport(dll)]
        public static extern void start();
        [DllImport(dll)]
        public static extern void stop();
        [DllImport(dll)]
        public static extern void GetPeaks(byte[] inBuffer, int nBytesRead, int[] outPeaks, int flag);
        [DllImport(dll)]
        public static extern void GetPeaks2(byte[] inBuffer, int nBytesRead, int[] outPeaks);
    }
}
