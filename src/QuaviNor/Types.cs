/*
 * Declares shared types for the audio code: the encoding choices, delegate signatures for
 * callbacks that cross into native code, and structs whose layouts follow the Windows wave-device
 * and wave-format records. It also defines the DSP window kinds and the pipe interface through
 * which byte buffers are handed to a receiver. Nothing here holds state or runs logic; the code
 * that uses these types gives them meaning.
 */
using System;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Timers;

using QuaviNor.DSP;
using QuaviNor.Pipe;

namespace QuaviNor
{
    public enum Encode
    {
        WMA,
        MP3,
        WAV,
        VOX
    };

    public delegate void EventCallback(object sender, EventArgs e);
    public interface YRunnable
	{
		void Run();
	}

    /// <summary>
    /// Explicit offsets and Size reproduce the 80-byte layout of the Windows wave-input
    /// capabilities record, so every field must stay at its offset for a native copy to line up.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 80)]
    public struct tagWAVEINCAPSW
    {
        [FieldOffset(0)]
        public ushort wMid;

        [FieldOffset(2)]
        public ushort wPid;

        [FieldOffset(4)]
        public uint vDriverVersion;

        /// <summary>
        /// Only the first UTF-16 unit of the device name is a named field. Offsets 8 to 71 hold 64
        /// bytes, room for 32 wide characters including the terminator, and the rest can be read
        /// only from the raw memory.
        /// </summary>
        [FieldOffset(8)]
        public ushort szPname_32;

        [FieldOffset(72)]
        public uint dwFormats;

        [FieldOffset(76)]
        public ushort wChannels;

        [FieldOffset(78)]
        public ushort wReserved1;
    }

    /// <summary>
    /// Same layout as the input record, with dwSupport added at offset 80, which is why Size is 84.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 84)]
    public struct tagWAVEOUTCAPSW
    {
        [FieldOffset(0)]
        public ushort wMid;

        [FieldOffset(2)]
        public ushort wPid;

        [FieldOffset(4)]
        public uint vDriverVersion;

        [FieldOffset(8)]
        public ushort szPname_32;

        [FieldOffset(72)]
        public uint dwFormats;

        [FieldOffset(76)]
        public ushort wChannels;

        [FieldOffset(78)]
        public ushort wReserved1;

        [FieldOffset(80)]
        public uint dwSupport;
    }

    /// <summary>
    /// Both arguments and the returned string are marshaled as null-terminated UTF-16.
    /// </summary>
    [return: MarshalAs(UnmanagedType.LPWStr)]
    public delegate string GetStringFPTR([MarshalAs(UnmanagedType.LPWStr)] string s1, [MarshalAs(UnmanagedType.LPWStr)] string s2);
    public delegate int GetIntFPTR([MarshalAs(UnmanagedType.LPWStr)] string s1, int i);

    public delegate void WriteIntFPTR([MarshalAs(UnmanagedType.LPWStr)] string s1, int i);
    public delegate void WriteStringFPTR([MarshalAs(UnmanagedType.LPWStr)] string s1, [MarshalAs(UnmanagedType.LPWStr)] string s2);

    public delegate void CALLBACK(long p1, long p2, long p3);
    /// <summary>
    /// SizeParamIndex = 1 makes the marshaler take the array length from p2, so when native code
    /// calls this delegate, p1 holds exactly p2 bytes.
    /// </summary>
    public delegate void CALLBACKLINEBUFFER([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] p1, int p2);

    /// <summary>
    /// The same length rule holds here, and cbp is passed by reference, so changes the callee makes
    /// to left, right and pos reach the caller.
    /// </summary>
    public delegate void CALLBACKBUFFER([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] p1, int p2,ref CallBackParam cbp);

    public delegate void CALLBACKPROC(ref CallBackParam cbp);

    /// <summary>
    /// With default sequential layout, left is at 0, right at 4 and pos at 8, which gives 16 bytes
    /// because the long is 8-aligned.
    /// </summary>
    public struct CallBackParam
    {
        public int left;
        public int right;
        public long pos;
    }

    public delegate void EventDelegate(long p1, long p2, long p3);



    /// <summary>
    /// For PCM, nBlockAlign is nChannels × wBitsPerSample / 8 and nAvgBytesPerSec is nSamplesPerSec
    /// × nBlockAlign. For example, 44100 Hz stereo 16-bit gives 4 and 176400. cbSize counts the
    /// extra bytes after the record.
    /// </summary>
    [Serializable]
    public struct WAVEFORMATEX
    {
        public ushort wFormatTag;
        public ushort nChannels;
        public uint nSamplesPerSec;
        public uint nAvgBytesPerSec;
        public ushort nBlockAlign;
        public ushort wBitsPerSample;
        public ushort cbSize;
    }

    public struct PCMWAVEFORMAT
    {
        public ushort wFormatTag;
        public ushort nChannels;
        public uint nSamplesPerSec;
        public uint nAvgBytesPerSec;
        public ushort nBlockAlign;
        public ushort wBitsPerSample;
    }

    /// <summary>
    /// Eight 16-bit fields in Windows order, with wDayOfWeek between month and day.
    /// </summary>
    public struct SYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }

    /// <summary>
    /// The order differs from Encode, so casting between them changes meaning: Encode.WAV is 2,
    /// which is FileType.VOX.
    /// </summary>
    enum FileType
    {
        AIFF,
        MP3,
        VOX,
        WAV,
        WMA
    }
}

namespace QuaviNor.DSP
{
    /// <summary>
    /// Window types
    /// </summary>
    public enum WindowType
    {
        /// <summary>
        /// No window actually
        /// </summary>
        None,
        /// <summary>
        /// Rectangular window, no change
        /// </summary>
        Rectangular,
        /// <summary>
        /// Welch window, like a parabola
        /// </summary>
        Welch,
        /// <summary>
        /// Bartlett window, like sawtooth
        /// </summary>
        Bartlett,
        /// <summary>
        /// Hanning window, like a cosine cycle
        /// </summary>
        Hanning,
        /// <summary>
        /// Hamming window, like a unipolar cosine cycle
        /// </summary>
        Hamming
    }


}

namespace QuaviNor.Pipe
{
    /// <summary>
    /// Data pipe-from interface
    /// </summary>
    public interface YPipeReceivable
    {
        /// <summary>
        /// Send data to recipient
        /// </summary>
        /// <param name="data">data to be sent</param>
        void ReceivePipeData(byte[] data);
    }
}
