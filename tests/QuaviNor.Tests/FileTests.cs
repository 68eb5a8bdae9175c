/*
 * Round-trips PCM through the library's file writer and the readers built on it. A helper writes
 * 16-bit data with FileWrite, and each test opens the result with FileRead or with the stream
 * classes of both ZenriNex namespaces, then compares format, duration and bytes with what went in.
 * Other tests build WAV and AIFF-C files byte by byte, using the Chunk and Concat helpers and
 * YAPI's endian writers, to check which chunks and compressions the readers accept. Plain reads
 * give -1 once the data is used up, while LoopRead starts again from the beginning of the data.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using QuaviNor;

namespace QuaviNor.Tests
{
    public class FileTests
    {
        /// <summary>
        /// Writes 16-bit PCM under name in the shared test folder and returns the path; the tests
        /// pass .wav and .aif names and expect a file of that kind back.
        /// </summary>
        static string Write(string name, byte[] pcm, ushort channels, uint rate)
        {
            string file = Path.Combine(TestFiles.Folder(), name);
            FileWrite fw = new FileWrite();
            fw.Open(file, channels, rate, 16, 0);
            // FileWrite swaps AIFF data in the caller's buffer, so it gets a copy.
            fw.Write((byte[])pcm.Clone(), pcm.Length);
            fw.Close();
            return file;
        }

        [Theory]
        [InlineData("tone.wav")]
        [InlineData("tone.aif")]
        public void WrittenFileReadsBackThroughFileRead(string name)
        {
            byte[] pcm = TestFiles.Pcm16(4410, 2);
            string file = Write(name, pcm, 2, 44100);

            FileRead fr = new FileRead();
            uint avg, rate; ushort channels, bits; int bufferSize;
            Assert.Equal(0, fr.Open(file, out avg, out channels, out rate, out bits, out bufferSize));
            Assert.Equal(2, channels);
            Assert.Equal(44100u, rate);
            Assert.Equal(16, bits);
            // 176400 bytes a second is 44100 frames times 2 channels times 2 bytes.
            Assert.Equal(176400u, avg);
            // Durations count 100-nanosecond units: 4410 frames at 44100 Hz last 0.1 s, which is
            // 1000000.
            Assert.Equal(1000000UL, fr.GetFileDuration());
            // Read in two halves into one buffer: each read converts only its own bytes.
            byte[] back = new byte[pcm.Length];
            // For the .aif case the reader swaps the big-endian samples back to little-endian,
            // which is why back can equal pcm.
            Assert.Equal(pcm.Length / 2, fr.Read(back, 0, pcm.Length / 2));
            Assert.Equal(pcm.Length / 2, fr.Read(back, pcm.Length / 2, pcm.Length / 2));
            Assert.Equal(pcm, back);
            // Once all the data is read, Read gives -1 rather than 0.
            Assert.Equal(-1, fr.Read(back, 0, back.Length));
            fr.Close();
        }

        [Fact]
        public void EightBitAiffThroughTheWaveFormatOverloadLoopsBack()
        {
            // Unsigned 8-bit samples, as WAVEFORMATEX describes 8-bit PCM.
            byte[] unsigned8 = { 0, 27, 59, 128, 200, 255 };
            string file = Path.Combine(TestFiles.Folder(), "eight.aif");
            // wFormatTag 1 is PCM; nAvgBytesPerSec and nBlockAlign follow from one 8-bit channel
            // at 8000 Hz.
            WAVEFORMATEX wfx = new WAVEFORMATEX { wFormatTag = 1, nChannels = 1, nSamplesPerSec = 8000, nAvgBytesPerSec = 8000, nBlockAlign = 1, wBitsPerSample = 8 };
            FileWrite fw = new FileWrite();
            fw.Open(file, ref wfx, 0);
            fw.Write((byte[])unsigned8.Clone(), unsigned8.Length);
            Assert.Equal(1, fw.Close());
            // AIFF keeps 8-bit samples signed, so each stored byte is the written one with its top
            // bit flipped: 0 becomes 0x80, 27 (0x1B) becomes 0x9B, 59 (0x3B) becomes 0xBB;
            // Skip(54) steps over the headers to the first sample.
            Assert.Equal(new byte[] { 0x80, 0x9B, 0xBB }, File.ReadAllBytes(file).Skip(54).Take(3).ToArray());

            FileRead fr = new FileRead();
            uint avg, rate; ushort channels, bits; int bufferSize;
            Assert.Equal(0, fr.Open(file, out avg, out channels, out rate, out bits, out bufferSize));
            Assert.Equal(8, bits);
            // Past the end LoopRead starts over, and every byte comes back unsigned.
            byte[] back = new byte[9];
            // The count includes the wrapped bytes: 6 from the data plus 3 from its start.
            Assert.Equal(9, fr.LoopRead(back, 0, 9));
            Assert.Equal(unsigned8.Concat(unsigned8.Take(3)).ToArray(), back);
            fr.Close();
        }

        [Fact]
        public void InputStreamsOfBothNamespacesGiveFormatLengthAndSamples()
        {
            // 800 stereo frames of 16-bit samples, 3200 bytes; the mono reads below account for
            // all 800 frames.
            byte[] pcm = TestFiles.Pcm16(800, 2);
            string file = Write("stereo.wav", pcm, 2, 8000);
            // The first frame, read little-endian: left sample at byte 0, right at byte 2.
            short left = BitConverter.ToInt16(pcm, 0), right = BitConverter.ToInt16(pcm, 2);

            QuaviNor.ZenriNex.AudioInputStream a = new QuaviNor.ZenriNex.AudioInputStream(file);
            // Frame size is channels times bytes per sample: 2 × 2 = 4.
            Assert.Equal(4, a.getFormat().getFrameSize());
            Assert.Equal(8000, a.getFormat().getSampleRate());
            // Stream length is the byte count of the data, not the file size.
            Assert.Equal(pcm.Length, a.getStreamLength());
            short[] samples = new short[pcm.Length / 2];
            // ReadInt16 counts samples, not bytes or frames: 1600 shorts for 800 stereo frames.
            Assert.Equal(samples.Length, a.ReadInt16(samples, 0, samples.Length));
            Assert.Equal(left, samples[0]);
            a.close();

            // ReadDouble puts the samples into the caller's array at its offset.
            double[] d1 = new double[4], d2 = new double[4];
            QuaviNor.ZenriNex.AudioInputStream a2 = new QuaviNor.ZenriNex.AudioInputStream(file);
            // ReadDouble(d1, 2, 2) fills d1[2] and d1[3] with the first left and right samples.
            Assert.Equal(2, a2.ReadDouble(d1, 2, 2));
            a2.close();
            global::ZenriNex.AudioInputStream b2 = new global::ZenriNex.AudioInputStream(file);
            Assert.Equal(2, b2.ReadDouble(d2, 2, 2));
            b2.close();
            // The doubles are the raw sample values, not scaled to a range, and the slots before
            // the offset stay 0.
            Assert.Equal(new double[] { 0, 0, left, right }, d1);
            Assert.Equal(d1, d2);

            global::ZenriNex.AudioInputStream b = global::ZenriNex.AudioSystem.getAudioInputStream(file);
            Assert.Equal(2, b.getFormat().getChannels());
            Assert.Equal(16, b.getFormat().getSampleSizeInBits());
            // 800 frames at 8000 Hz last 0.1 s, which is 1000000 in the 100-nanosecond units of
            // GetFileDuration.
            Assert.Equal(1000000UL, b.GetFileDuration());
            byte[] bytes = new byte[pcm.Length];
            Assert.Equal(pcm.Length, b.read(bytes));
            Assert.Equal(pcm, bytes);
            // read() with no arguments reads one byte and gives -1 at the end.
            Assert.Equal(-1, b.read());
            b.close();

            // The mono streams average left and right.
            QuaviNor.ZenriNex.AudioInputMono16Stream m1 = new QuaviNor.ZenriNex.AudioInputMono16Stream(file);
            global::ZenriNex.AudioInputMono16Stream m2 = new global::ZenriNex.AudioInputMono16Stream(file);
            short[] mono1 = new short[10], mono2 = new short[10];
            Assert.Equal(10, m1.ReadInt16Mono(mono1, 0, 10));
            Assert.Equal(10, m2.ReadInt16Mono(mono2, 0, 10));
            // Integer division truncates toward zero, so an odd sum loses its half.
            Assert.Equal((short)((left + right) / 2), mono1[0]);
            Assert.Equal(mono1, mono2);
            // The mono stream reports one channel although the file holds two.
            Assert.Equal(1, m2.getFormat().getChannels());
            // At the end of the data both give -1, as their stereo reads do.
            short[] rest = new short[800];
            // Ten of the 800 frames are already read, so asking for 800 gives the 790 left.
            Assert.Equal(790, m1.ReadInt16Mono(rest, 0, 800));
            Assert.Equal(790, m2.ReadInt16Mono(rest, 0, 800));
            Assert.Equal(-1, m1.ReadInt16Mono(rest, 0, 800));
            Assert.Equal(-1, m2.ReadInt16Mono(rest, 0, 800));
            m1.close();
            m2.close();

            QuaviNor.ZenriNex.InputStream i1 = new QuaviNor.ZenriNex.InputStream(file);
            global::ZenriNex.InputStream i2 = new global::ZenriNex.InputStream(file);
            Assert.Equal(pcm.Length, i1.getStreamLength());
            Assert.Equal(pcm.Length, i2.getStreamLength());
            // read() gives the first data byte, so the header is already consumed by the time the
            // stream is open.
            Assert.Equal(pcm[0], i1.read());
            Assert.Equal(pcm[0], i2.read());
            i1.close();
            i2.close();
        }

        [Fact]
        public void AudioOutputStreamsOfBothNamespacesWriteFilesFromAnOffset()
        {
            // 100 mono frames, 200 bytes.
            byte[] pcm = TestFiles.Pcm16(100, 1);
            string folder = TestFiles.Folder();
            string f1 = Path.Combine(folder, "one.wav"), f2 = Path.Combine(folder, "two.aif");

            QuaviNor.ZenriNex.AudioFormat format = new QuaviNor.ZenriNex.AudioFormat(16, 1, 8000, false);
            QuaviNor.ZenriNex.AudioOutputStream o1 = new QuaviNor.ZenriNex.AudioOutputStream(format, f1);
            // getFormat hands back the very object that was passed in.
            Assert.Same(format, o1.getFormat());
            // write returns the count written; 60 bytes end on a sample boundary, 30 samples in.
            Assert.Equal(60, o1.write(pcm, 0, 60));
            Assert.Equal(pcm.Length - 60, o1.write(pcm, 60, pcm.Length - 60));
            o1.close();
            // The .aif name gives an AIFF file; reading it back below still yields the
            // little-endian pcm.
            global::ZenriNex.AudioOutputStream o2 = new global::ZenriNex.AudioOutputStream(new global::ZenriNex.AudioFormat(16, 1, 8000, false), f2);
            Assert.Equal(16, o2.getFormat().getSampleSizeInBits());
            o2.write(pcm, 0, 60);
            o2.write(pcm, 60, pcm.Length - 60);
            o2.close();

            foreach (string f in new string[] { f1, f2 })
            {
                global::ZenriNex.AudioInputStream s = new global::ZenriNex.AudioInputStream(f);
                byte[] back = new byte[pcm.Length];
                Assert.Equal(pcm.Length, s.read(back));
                Assert.Equal(pcm, back);
                Assert.Equal(8000, s.getFormat().getSampleRate());
                s.close();
            }
        }

        /// <summary>
        /// Builds an IFF chunk: four ASCII id bytes, the body length as a big-endian 32-bit value,
        /// then the body.
        /// </summary>
        static byte[] Chunk(string id, byte[] body)
        {
            byte[] c = new byte[8 + body.Length];
            Encoding.ASCII.GetBytes(id).CopyTo(c, 0);
            YAPI.BigStream(body.Length).CopyTo(c, 4);
            body.CopyTo(c, 8);
            return c;
        }

        /// <summary>
        /// Joins the byte arrays, in order, into one array.
        /// </summary>
        static byte[] Concat(params byte[][] parts)
        {
            MemoryStream ms = new MemoryStream();
            foreach (byte[] p in parts) ms.Write(p, 0, p.Length);
            return ms.ToArray();
        }

        [Fact]
        public void AifcIsReadOnlyUncompressed()
        {
            byte[] big = new byte[] { 0x12, 0x34, 0x56, 0x78 };
            string folder = TestFiles.Folder();
            foreach (string compression in new string[] { "NONE", "ulaw" })
            {
                // COMM for AIFF-C: 1 channel, 2 sample frames, 16 bits, 8000 Hz as an 80-bit
                // extended float, the four-letter compression type, then an empty name made of a
                // count byte and a pad byte.
                byte[] comm = Concat(YAPI.BigStream((short)1), YAPI.BigStream(2), YAPI.BigStream((short)16),
                    YAPI.IeeeExtended(8000), Encoding.ASCII.GetBytes(compression), new byte[2]);
                // The SSND body starts with eight zero bytes for offset and block size, then two
                // big-endian samples.
                byte[] body = Concat(Encoding.ASCII.GetBytes("AIFC"), Chunk("FVER", new byte[4]), Chunk("COMM", comm),
                    Chunk("SSND", Concat(new byte[8], big)));
                string file = Path.Combine(folder, compression + ".aifc");
                // The FORM size counts everything after the size field: the AIFC tag and the three
                // chunks.
                File.WriteAllBytes(file, Concat(Encoding.ASCII.GetBytes("FORM"), YAPI.BigStream(body.Length), body));

                // Built empty and then opened, so the return value of Open shows whether the file
                // was accepted.
                QuaviNor.ZenriNex.AudioInputStream s = new QuaviNor.ZenriNex.AudioInputStream();
                // Only the NONE compression is read; with ulaw, Open gives -1.
                if (compression == "NONE")
                {
                    Assert.Equal(0, s.Open(file));
                    Assert.Equal(8000, s.getFormat().getSampleRate());
                    byte[] back = new byte[4];
                    Assert.Equal(4, s.read(back));
                    // Big-endian 0x1234 and 0x5678 come back little-endian as 34 12 78 56.
                    Assert.Equal(new byte[] { 0x34, 0x12, 0x78, 0x56 }, back);
                    s.close();
                }
                else
                    Assert.Equal(-1, s.Open(file));
            }
        }

        [Fact]
        public void WavWithOtherChunksReadsOnlyItsData()
        {
            byte[] pcm = TestFiles.Pcm16(10, 2);
            // A 16-byte fmt body: PCM, 2 channels, 8000 Hz, 32000 bytes a second, 4-byte frames,
            // 16 bits.
            byte[] fmt = Concat(YAPI.LittleStream((short)1), YAPI.LittleStream((short)2), YAPI.LittleStream(8000),
                YAPI.LittleStream(32000), YAPI.LittleStream((short)4), YAPI.LittleStream((short)16));
            // The RIFF size field is left as zero, and the test expects Open to succeed
            // regardless.
            string file = Path.Combine(TestFiles.Folder(), "odd.wav");
            // The three-byte LIST chunk is followed by a pad byte; another chunk follows the data.
            File.WriteAllBytes(file, Concat(Encoding.ASCII.GetBytes("RIFF"), new byte[4], Encoding.ASCII.GetBytes("WAVEfmt "),
                YAPI.LittleStream(fmt.Length), fmt, Encoding.ASCII.GetBytes("LIST"), YAPI.LittleStream(3), new byte[4],
                Encoding.ASCII.GetBytes("data"), YAPI.LittleStream(pcm.Length), pcm, Encoding.ASCII.GetBytes("LIST"), YAPI.LittleStream(4), new byte[4]));

            FileRead fr = new FileRead();
            uint avg, rate; ushort channels, bits; int bufferSize;
            Assert.Equal(0, fr.Open(file, out avg, out channels, out rate, out bits, out bufferSize));
            // 40 bytes at 32000 bytes a second last 1.25 ms, which is 12500 in 100-nanosecond
            // units.
            Assert.Equal(12500UL, fr.GetFileDuration());
            byte[] back = new byte[pcm.Length + 12];
            // The request asks for 12 bytes more than the data, enough to cover the trailing
            // chunk, but only the 40 data bytes come back: the read stops at the size of the data
            // chunk.
            Assert.Equal(pcm.Length, fr.Read(back, 0, back.Length));
            Assert.Equal(pcm, back.Take(pcm.Length).ToArray());
            Assert.Equal(-1, fr.Read(back, 0, back.Length));
            // LoopRead wraps at the end of the data too.
            Assert.Equal(back.Length, fr.LoopRead(back, 0, back.Length));
            // 52 bytes: the 40 data bytes, then the first 12 again, with nothing from the trailing
            // chunk.
            Assert.Equal(pcm.Concat(pcm.Take(12)).ToArray(), back);
            fr.Close();
        }

        [Fact]
        public void EmptyDataLoopsGiveNothingInsteadOfSpinning()
        {
            // A WAV whose data chunk is empty.
            string file = Write("empty.wav", new byte[0], 1, 8000);
            // Runs off the test thread, so a read that never returns fails the Wait below instead
            // of hanging the run.
            System.Threading.Tasks.Task<int[]> reads = System.Threading.Tasks.Task.Run(() =>
            {
                FileRead fr = new FileRead();
                uint avg, rate; ushort channels, bits; int bufferSize;
                fr.Open(file, out avg, out channels, out rate, out bits, out bufferSize);
                short[] dd = new short[8];
                return new int[] { fr.LoopRead(new byte[8], 0, 8),
                    new global::ZenriNex.AudioInputMono16Stream(file).LoopReadInt16(dd, 0, 8),
                    new global::ZenriNex.AudioInputStream(file).LoopReadInt16(dd, 0, 8),
                    new QuaviNor.ZenriNex.AudioInputMono16Stream(file).LoopReadInt16(dd, 0, 8),
                    new QuaviNor.ZenriNex.AudioInputStream(file).LoopReadInt16(dd, 0, 8) };
            });
            Assert.True(reads.Wait(5000));
            // FileRead.LoopRead gives 0 on empty data, while each stream class gives -1.
            Assert.Equal(new int[] { 0, -1, -1, -1, -1 }, reads.Result);
        }

        [Fact]
        public void EightBitSamplesReadAsCentredSixteenBit()
        {
            string file = Path.Combine(TestFiles.Folder(), "eight.wav");
            FileWrite fw = new FileWrite();
            // Eight-bit mono WAV, whose samples are unsigned.
            fw.Open(file, 1, 8000, 8, 0);
            fw.Write(new byte[] { 0, 128, 255 }, 3);
            fw.Close();
            // Each byte b becomes (b - 128) × 256: 0 gives -32768, 128 gives 0, and 255 gives 127
            // × 256 = 32512.
            short[] centred = { -32768, 0, 32512 };

            short[] a = new short[3], b = new short[3], c = new short[3];
            // The global Mono16 stream is read with ReadInt16 and the QuaviNor ones with
            // ReadInt16Mono and LoopReadInt16; all three widen in the same way.
            Assert.Equal(3, new global::ZenriNex.AudioInputMono16Stream(file).ReadInt16(a, 0, 3));
            Assert.Equal(3, new QuaviNor.ZenriNex.AudioInputMono16Stream(file).ReadInt16Mono(b, 0, 3));
            Assert.Equal(3, new QuaviNor.ZenriNex.AudioInputMono16Stream(file).LoopReadInt16(c, 0, 3));
            Assert.Equal(centred, a);
            Assert.Equal(centred, b);
            Assert.Equal(centred, c);
        }

        [Fact]
        public void FileThatIsNotRiffIsRefused()
        {
            string file = Path.Combine(TestFiles.Folder(), "text.wav");
            File.WriteAllText(file, "this is not a sound file at all");
            uint avg, rate; ushort channels, bits; int bufferSize;
            // Text without a RIFF header: Open gives -1 rather than throwing.
            Assert.Equal(-1, new FileRead().Open(file, out avg, out channels, out rate, out bits, out bufferSize));
            // The native decoder's failure too.
            Assert.Equal(-1, new FileRead().Open(file + ".mp3", out avg, out channels, out rate, out bits, out bufferSize));
        }
    }
}
