/*
 * Declares the entry points of QuaviNor.Wave.dll for three native parts: a file player, an input
 * stream that records, and an output stream that plays written buffers. No call takes a handle, so
 * each part's state stays inside the native library between calls.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaviNor
{
    /// <summary>
    /// Player, input stream and output stream of the native sound engine. The file functions are
    /// in YFile.
    /// </summary>
    public sealed class NativeSound
    {
        /// <summary>
        /// Every import names this library, which is loaded at the first call into it.
        /// </summary>
        private const string dll = "QuaviNor.Wave.dll";

        #region Player
        [DllImport(dll)]
        public static extern void PlayerCreate();
        [DllImport(dll)]
        public static extern void PlayerDelete();
        /// <summary>
        /// The native player keeps the delegate, so the caller must keep it referenced.
        /// </summary>
        [DllImport(dll)]
        public static extern void PlayerWaveOutCloseCallBack(CALLBACK callback);
        [DllImport(dll)]
        public static extern void PlayerWaveOutDoneCallBack(CALLBACK callback);
        /// <summary>
        /// The three open calls differ by file kind. Filenames go to native code as UTF-16 wide
        /// strings, and the int result is passed back unchanged.
        /// </summary>
        [DllImport(dll)]
        public static extern int PlayerOpenVOXFile([MarshalAs(UnmanagedType.LPWStr)] string filename);
        [DllImport(dll)]
        public static extern int PlayerOpenWAVFile([MarshalAs(UnmanagedType.LPWStr)] string filename);
        [DllImport(dll)]
        public static extern int PlayerOpenWMAMP3File([MarshalAs(UnmanagedType.LPWStr)] string filename);
        /// <summary>
        /// These read the format of the opened file as plain ints.
        /// </summary>
        [DllImport(dll)]
        public static extern int PlayerGetBitrate();
        [DllImport(dll)]
        public static extern int PlayerGetChannel();
        [DllImport(dll)]
        public static extern int PlayerGetBitsPerSample();
        [DllImport(dll)]
        public static extern int PlayerGetSamplesPerSec();
        /// <summary>
        /// Both times are in 100-ns units.
        /// </summary>
        [DllImport(dll)]
        public static extern long PlayerGetSampleTime();
        [DllImport(dll)]
        public static extern long PlayerGetFileDuration();
        /// <summary>
        /// cnsStart and cnsDuration are unsigned 100-ns counts, the unit of PlayerGetSampleTime:
        /// starting 2 s in is cnsStart = 20,000,000.
        /// </summary>
        [DllImport(dll)]
        public static extern int PlayerStart(UInt64 cnsStart, UInt64 cnsDuration);
        /// <summary>
        /// Same as PlayerStart, with an extra unsigned 32-bit deviceID first.
        /// </summary>
        [DllImport(dll)]
        public static extern int PlayerStart2(UInt32 deviceID, UInt64 cnsStart, UInt64 cnsDuration);
        [DllImport(dll)]
        public static extern void PlayerPause();
        [DllImport(dll)]
        public static extern void PlayerStop();
        [DllImport(dll)]
        public static extern void PlayerClose();
        #endregion

        #region Input stream
        [DllImport(dll)]
        public static extern void InitializeInputStream();
        /// <summary>
        /// Format values go as plain ints; for example, 16-bit stereo at 44100 Hz is nChannels 2,
        /// nSamplesPerSec 44100, nBitsPerSample 16.
        /// </summary>
        [DllImport(dll)]
        public static extern void OpenInputStream(int uDeviceId, int nChannels, int nSamplesPerSec, int nBitsPerSample);
        /// <summary>
        /// The native stream keeps the delegate and calls it with each recorded buffer.
        /// </summary>
        [DllImport(dll)]
        public static extern void InputStreamDataCallBack(CALLBACKBUFFER callback);
        [DllImport(dll)]
        public static extern void CloseInputStream();
        [DllImport(dll)]
        public static extern void TerminateInputStream();
        #endregion

        #region Output stream
        [DllImport(dll)]
        public static extern void InitializeOutputStream();
        /// <summary>
        /// Like OpenInputStream, plus bufferLength passed as is.
        /// </summary>
        [DllImport(dll)]
        public static extern void OpenOutputStream(int uDeviceId, int nChannels, int nSamplesPerSec, int nBitsPerSample, int bufferLength);
        /// <summary>
        /// size tells the native side how many bytes of buffer to take, so a partly filled array
        /// can be written.
        /// </summary>
        [DllImport(dll)]
        public static extern void OutputStreamDataWrite(byte[] buffer, int size);
        [DllImport(dll)]
        public static extern void CloseOutputStream();
        [DllImport(dll)]
        public static extern void TerminateOutputStream();
        #endregion
    }
}
