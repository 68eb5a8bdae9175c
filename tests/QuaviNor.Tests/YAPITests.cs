/*
 * Checks the YAPI static helpers and YThread in isolation, with no devices involved. The tests
 * feed small hand-built byte arrays and compare exact outputs. The areas covered are 80-bit
 * extended encoding of sample rates, byte-order packing, sample sign, size and channel
 * conversions, RIFF chunk and byte-pattern searches, and the version and folder helpers.
 */
using System;
using System.IO;
using System.Text;
using Xunit;
using QuaviNor;

namespace QuaviNor.Tests
{
    public class YAPITests
    {
        /// <summary>
        /// run sets an event, so the test can see that start led to the override being invoked.
        /// </summary>
        class Worker : YThread
        {
            public readonly System.Threading.ManualResetEvent Ran = new System.Threading.ManualResetEvent(false);

            public override void run() { Ran.Set(); }
        }

        [Fact]
        public void YThreadRunsTheRunOfItsSubclass()
        {
            Worker worker = new Worker();
            worker.start();
            Assert.True(worker.Ran.WaitOne(5000));
        }

        [Fact]
        public void IeeeExtendedRoundTripsTheSampleRate()
        {
            byte[] ext = YAPI.IeeeExtended(44100);
            // 44100 = 0xAC44 lies between 2^15 and 2^16, so the exponent is 16383 + 15 = 0x400E
            // and the mantissa starts with 0xAC44, with its top bit explicit.
            Assert.Equal(new byte[] { 0x40, 0x0E, 0xAC, 0x44, 0, 0, 0, 0, 0, 0 }, ext);
            Assert.Equal(44100.0, YAPI.readIeeeExtended(ext));
            Assert.Equal(0.0, YAPI.readIeeeExtended(YAPI.IeeeExtended(0)));
        }

        [Fact]
        public void ByteOrderHelpers()
        {
            Assert.Equal(new byte[] { 0x12, 0x34 }, YAPI.BigStream((short)0x1234));
            // 0xFFFE read big-endian as a signed short is -2.
            Assert.Equal(-2, YAPI.BigStreamShort(new byte[] { 0xFF, 0xFE }));
            Assert.Equal(0x01020304, YAPI.BigStreamInt(YAPI.BigStream(0x01020304)));
            Assert.Equal(new byte[] { 0x34, 0x12 }, YAPI.LittleStream((short)0x1234));
            Assert.Equal(new byte[] { 4, 3, 2, 1 }, YAPI.LittleStream(0x01020304));
            Assert.Equal(new byte[] { 8, 7, 6, 5, 4, 3, 2, 1 }, YAPI.LittleStream(0x0102030405060708L));
            byte[] b = { 1, 2, 3, 4 };
            // Swaps each byte pair in place.
            YAPI.SwapLittleBigStream(b);
            Assert.Equal(new byte[] { 2, 1, 4, 3 }, b);
        }

        [Fact]
        public void SampleSizeAndChannelConversions()
        {
            byte[] signed8 = { 0, 200 };
            YAPI.ConvertSignedUnsiged8Bit(signed8, false);
            // The conversion adds 128 modulo 256 in place: 0 becomes 128, and 200 + 128 = 328
            // wraps to 72.
            Assert.Equal(new byte[] { 128, 72 }, signed8);

            // 16-bit silence and full scale to unsigned 8-bit and back.
            byte[] eight = YAPI.ByteStreamBitSizeConvert_16_8_to_8_16(new byte[] { 0, 0, 0, 0x80 }, 16, 8, false);
            // Silence maps to 127 and the most negative 16-bit sample (0x8000) maps to 0.
            Assert.Equal(new byte[] { 127, 0 }, eight);
            // 128, the unsigned 8-bit midpoint, becomes 16-bit zero.
            byte[] sixteen = YAPI.ByteStreamBitSizeConvert_16_8_to_8_16(new byte[] { 128 }, 8, 16, false);
            Assert.Equal(new byte[] { 0, 0 }, sixteen);
            // Signed 8-bit -128 and -1 stay negative.
            Assert.Equal(new byte[] { 0x01, 0x80, 0x01, 0xFF }, YAPI.ByteStreamBitSizeConvert_16_8_to_8_16(new byte[] { 0x80, 0xFF }, 8, 16, true));

            byte[] mono = { 0x10, 0x20 };
            // Each 16-bit mono sample is copied to both channels.
            Assert.Equal(new byte[] { 0x10, 0x20, 0x10, 0x20 }, YAPI.ByteStreamMonoStereoConvert(mono, 1, 16, 2, false));
            // Stereo to mono averages each pair: (100 + 200) / 2 = 150.
            Assert.Equal(new byte[] { 150 }, YAPI.ByteStreamMonoStereoConvert(new byte[] { 100, 200 }, 2, 8, 1, false));
            // Signed pairs are averaged as signed values: -1 and 1 give 0, and -3 and -1 give -2
            // (0xFE).
            Assert.Equal(new byte[] { 0, 0xFE }, YAPI.ByteStreamMonoStereoConvert(new byte[] { 0xFF, 1, 0xFD, 0xFF }, 2, 8, 1, true));
        }

        [Fact]
        public void FindChunkAndSearchChunk()
        {
            // A chunk of odd size is followed by a pad byte.
            byte[] riff = Encoding.ASCII.GetBytes("RIFF\0\0\0\0WAVEjunk\x03\0\0\0abc\0data\x02\0\0\0xy");
            // The reader starts at the RIFF header; FindChunk has to step over the 3-byte junk
            // chunk and its pad byte to reach data.
            BinaryReader br = new BinaryReader(new MemoryStream(riff));
            Assert.True(YAPI.FindChunk(br, Encoding.ASCII.GetBytes("data"), false));
            // FindChunk leaves the reader on the chunk's size field.
            Assert.Equal(2, br.ReadInt32());
            // Searching on from there reaches the end of the stream and returns false.
            Assert.False(YAPI.FindChunk(br, Encoding.ASCII.GetBytes("LIST"), false));

            br = new BinaryReader(new MemoryStream(Encoding.ASCII.GetBytes("xxcVISyy")));
            // SearchChunk matches the pattern at any byte offset and leaves the reader just past
            // the match.
            Assert.True(YAPI.SearchChunk(br, Encoding.ASCII.GetBytes("cVIS")));
            Assert.Equal('y', br.ReadChar());
            Assert.False(YAPI.SearchChunk(br, Encoding.ASCII.GetBytes("cVIS")));
            // A partial match gives its bytes back.
            Assert.True(YAPI.SearchChunk(new BinaryReader(new MemoryStream(Encoding.ASCII.GetBytes("ccVIS"))), Encoding.ASCII.GetBytes("cVIS")));
            // The partial match "da" fails at the third byte, and scanning resumes so that the
            // following "data" is still found.
            Assert.True(YAPI.SearchChunk(new BinaryReader(new MemoryStream(Encoding.ASCII.GetBytes("xdadata!"))), Encoding.ASCII.GetBytes("data")));
        }

        [Fact]
        public void VersionAndFolderHelpers()
        {
            // Keeps the first two dot-separated parts.
            Assert.Equal("1.2", YAPI.GetShortVersion("1.2.3"));
            Assert.Throws<ArgumentOutOfRangeException>(() => YAPI.GetShortVersion("123"));

            string path = Path.Combine(TestFiles.Folder(), "a", "b");
            // Creates every missing level of the nested path and returns true.
            Assert.True(YAPI.YPathNotExitsThenCreateIt(path));
            Assert.True(Directory.Exists(path));
        }
    }
}
