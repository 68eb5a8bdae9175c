/*
 * Exposes a native library's audio file reading and writing as static calls with no file handle,
 * so they rely on the file the library currently holds open. Writing opens a VOX, WAV, MP3 or WMA
 * file with a WAVEFORMATEX describing the samples, pushes bytes through FileWriteDataFunc and ends
 * with FileWriteCloseFile. Reading opens a WAV or WMA/MP3 file, which hands back its format
 * through an out parameter, then pulls data with FileRead or FileFillDataFunc2, may seek, and ends
 * with FileReadCloseFile.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaviNor
{
    /// <summary>
    /// File Managements
    /// </summary>
    public sealed class YFile
    {
        private const string dll = "QuaviNor.Wave.dll";

        [DllImport("QuaviNor.Wave.dll")]
        public static extern void Initialize_WMA();
        [DllImport("QuaviNor.Wave.dll")]
        public static extern void Terminate_WMA();
        [DllImport("QuaviNor.Wave.dll")]
        public static extern bool FileWriteOpenVOXFile(
            [MarshalAs(UnmanagedType.LPWStr)] string filename,
            WAVEFORMATEX wfx);
        [DllImport("QuaviNor.Wave.dll")]
        public static extern bool FileWriteOpenWaveFile(
            [MarshalAs(UnmanagedType.LPWStr)] string filename,
            WAVEFORMATEX wfx);
        [DllImport("QuaviNor.Wave.dll")]
        public static extern bool FileWriteOpenMP3File(
            [MarshalAs(UnmanagedType.LPWStr)] string filename,
            WAVEFORMATEX wfx,
            UInt32 bitrate);
        /// <summary>
        /// Unlike the other write openers, the format goes by reference here, so the library reads
        /// it in place and can write changes back; index is passed straight through.
        /// </summary>
        [DllImport("QuaviNor.Wave.dll")]
        public static extern bool FileWriteOpenWMAFile(
            [MarshalAs(UnmanagedType.LPWStr)] string filename,
            ref WAVEFORMATEX wfx,
            UInt32 index);
        [DllImport("QuaviNor.Wave.dll")]
        public static extern bool FileWriteDataFunc(
            byte[] buffer,
            int size);
        [DllImport("QuaviNor.Wave.dll")]
        public static extern bool FileWriteCloseFile();
        [DllImport("QuaviNor.Wave.dll")]
        public static extern Int32 FileReadOpenWAVFile(
            [MarshalAs(UnmanagedType.LPWStr)] string filename,
            out WAVEFORMATEX wfx);
        [DllImport("QuaviNor.Wave.dll")]
        public static extern Int32 FileReadOpenWMAMP3File(
            [MarshalAs(UnmanagedType.LPWStr)] string filename,
            out WAVEFORMATEX wfx,
            out UInt32 BufferSize);
        /// <summary>
        /// size and pos both go by reference, so the library can write new values back into them
        /// for the caller to read after the call.
        /// </summary>
        [DllImport("QuaviNor.Wave.dll")]
        public static extern void FileFillDataFunc2(
            byte[] buffer,
            ref int size,
            ref long pos);
        [DllImport("QuaviNor.Wave.dll")]
        public static extern Int32 FileRead(
            byte[] buffer,
            int offset,
            int size);
        [DllImport("QuaviNor.Wave.dll")]
        public static extern void SeekPosition(long cnsPos);
        [DllImport("QuaviNor.Wave.dll")]
        public static extern void FileReadCloseFile();
        [DllImport("QuaviNor.Wave.dll")]
        public static extern ulong FileReadGetFileDuration();
        [DllImport("QuaviNor.Wave.dll")]
        public static extern Int32 FileGetBitRate();
    }
}
