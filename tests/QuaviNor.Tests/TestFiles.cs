using System;
using System.IO;

// The forms, the global profile and the single native device are shared: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace QuaviNor.Tests
{
    /// <summary>
    /// Test data made on the fly: 16-bit PCM samples and a folder for the files the tests write.
    /// </summary>
    static class TestFiles
    {
        public static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "QuaviNor.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Little-endian 16-bit samples, each a distinct value, for the number of frames and
        /// channels given.
        /// </summary>
        public static byte[] Pcm16(int frames, int channels)
        {
            byte[] data = new byte[frames * channels * 2];
            for (int i = 0; i < frames * channels; i++)
            {
                short sample = (short)(i * 37 - 9000);
                data[2 * i] = (byte)sample;
                data[2 * i + 1] = (byte)(sample >> 8);
            }
            return data;
        }
    }
}
