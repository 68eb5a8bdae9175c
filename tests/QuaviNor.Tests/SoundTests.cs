/*
 * Drives the recorders, players, codec file classes, output writers and mixer against file-backed
 * test devices, checking results byte for byte. Each test instance writes a generated 16-bit
 * stereo PCM buffer into its own temporary folder. It points QUAVINOR_WAVE_IN at that file as the
 * capture source and QUAVINOR_WAVE_OUT at a second file that receives whatever is played.
 * Recording tests wait on a done event for at most five seconds, then check that the captured
 * buffer leads the recorded data. Playback and writer tests read the output file back through
 * Played and compare it with slices of the same buffer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using QuaviNor;

namespace QuaviNor.Tests
{
    /// <summary>
    /// Recording, playback, codec files and the mixer through the native stand-ins: the input
    /// device captures a known PCM file, the output device appends what it plays to another.
    /// </summary>
    public class SoundTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test and Folder adds a fresh GUID each time, so no
        /// two tests share files.
        /// </summary>
        readonly string folder = TestFiles.Folder();
        /// <summary>
        /// 2000 frames × 2 channels × 2 bytes = 8000 bytes, which is 0.25 s at 8000 Hz 16-bit
        /// stereo (32000 bytes/s); the duration checks below expect this 0.25 s as 2500000.
        /// </summary>
        readonly byte[] captured = TestFiles.Pcm16(2000, 2);
        readonly string waveOut;

        /// <summary>
        /// The input file is written before the variables are set, so any device opened afterwards
        /// finds its capture data already in place.
        /// </summary>
        public SoundTests()
        {
            string waveIn = Path.Combine(folder, "in.raw");
            File.WriteAllBytes(waveIn, captured);
            waveOut = Path.Combine(folder, "out.raw");
            Environment.SetEnvironmentVariable("QUAVINOR_WAVE_IN", waveIn);
            Environment.SetEnvironmentVariable("QUAVINOR_WAVE_OUT", waveOut);
        }

        /// <summary>
        /// Returns an empty array when nothing has been played yet, so a missing output fails on
        /// content instead of throwing.
        /// </summary>
        byte[] Played()
        {
            return File.Exists(waveOut) ? File.ReadAllBytes(waveOut) : new byte[0];
        }

        /// <summary>
        /// Takes a prefix, used wherever a stream may legitimately run longer than the captured
        /// buffer.
        /// </summary>
        static byte[] Start(byte[] data, int length)
        {
            return data.Take(length).ToArray();
        }

        /// <summary>
        /// Recording runs for 600 ms, longer than the 250 ms of input, so the WAV holds the whole
        /// buffer followed by whatever the device delivers after its data runs out.
        /// </summary>
        [Fact]
        public void YRecordRecordsTheInputDeviceIntoAWavFile()
        {
            YProfile profile = new YProfile("SoundTests");
            ManualResetEvent done = new ManualResetEvent(false);
            // The done notification is observed on the profile, not on the YRecord instance
            // itself.
            profile.Notify_DoneEvent += (s, e) => done.Set();
            string file = Path.Combine(folder, "take.wav");

            YRecord record = new YRecord(profile, new QuaviNor.ZenriNex.AudioFormat(16, 2, 8000, false), file);
            record.Start();
            Thread.Sleep(600);
            record.Stop();
            Assert.True(done.WaitOne(5000));

            // The file is reopened through a separate reader that parses the WAV header, so the
            // rate check also checks the header that YRecord wrote.
            global::ZenriNex.AudioInputStream recorded = new global::ZenriNex.AudioInputStream(file);
            Assert.Equal(8000, recorded.getFormat().getSampleRate());
            // Strictly greater, because the device keeps delivering bytes after the input file is
            // exhausted.
            Assert.True(recorded.getStreamLength() > captured.Length);
            byte[] data = new byte[captured.Length];
            Assert.Equal(data.Length, recorded.read(data));
            Assert.Equal(captured, data);
            recorded.close();
        }

        /// <summary>
        /// Checks that data events carry the raw bytes and per-channel peaks, and that none arrives
        /// after the done event.
        /// </summary>
        [Fact]
        public void QuaviNorRecorderSendsDataWithPeaksThenDone()
        {
            YProfile profile = new YProfile("SoundTests");
            QuaviNorRecorder recorder = new QuaviNorRecorder(profile, new QuaviNor.ZenriNex.AudioFormat(16, 2, 8000, false));
            MemoryStream data = new MemoryStream();
            int left = 0, right = 0;
            bool dataAfterDone = false;
            ManualResetEvent done = new ManualResetEvent(false);
            recorder.Notify_DataEvent += (s, e) =>
            {
                YEventWaveInDataArgs args = (YEventWaveInDataArgs)e;
                // WaitOne(0) only polls, so this flags any data event that runs after done has
                // already been set.
                dataAfterDone |= done.WaitOne(0);
                data.Write(args.p1, 0, args.p2);
                // Each event reports its own peaks; keeping the running maximum gives the peak
                // over the whole recording.
                left = Math.Max(left, args.p3.left);
                right = Math.Max(right, args.p3.right);
            };
            recorder.Notify_DoneEvent += (s, e) => done.Set();

            recorder.Start();
            Thread.Sleep(600);
            recorder.Stop();
            Assert.True(done.WaitOne(5000));

            Assert.False(dataAfterDone);
            Assert.Equal(captured, Start(data.ToArray(), captured.Length));
            // The bytes are decoded as little-endian shorts; in interleaved stereo, even indices
            // belong to the left channel and odd ones to the right.
            short[] samples = Enumerable.Range(0, captured.Length / 2).Select(i => BitConverter.ToInt16(captured, 2 * i)).ToArray();
            // Each sample is cast to int before Math.Abs, because Math.Abs on a short of -32768
            // throws.
            Assert.Equal(samples.Where((v, i) => i % 2 == 0).Max(v => Math.Abs((int)v)), left);
            Assert.Equal(samples.Where((v, i) => i % 2 == 1).Max(v => Math.Abs((int)v)), right);
        }

        /// <summary>
        /// Stop called straight after Start must still raise done, and it must leave a WAV whose
        /// stream length is 0.
        /// </summary>
        [Fact]
        public void RecordersStoppedRightAfterStartEndAtOnce()
        {
            YProfile profile = new YProfile("SoundTests");
            ManualResetEvent recorded = new ManualResetEvent(false), done = new ManualResetEvent(false);
            profile.Notify_DoneEvent += (s, e) => recorded.Set();
            string file = Path.Combine(folder, "none.wav");
            YRecord record = new YRecord(profile, new QuaviNor.ZenriNex.AudioFormat(16, 2, 8000, false), file);
            record.Start();
            record.Stop();
            Assert.True(recorded.WaitOne(5000));
            Assert.Equal(0, new global::ZenriNex.AudioInputStream(file).getStreamLength());

            // The same profile is reused, so the recorder's completion is watched on its own event
            // instead.
            QuaviNorRecorder recorder = new QuaviNorRecorder(profile, new QuaviNor.ZenriNex.AudioFormat(16, 2, 8000, false));
            recorder.Notify_DoneEvent += (s, e) => done.Set();
            recorder.Start();
            recorder.Stop();
            Assert.True(done.WaitOne(5000));
        }

        [Fact]
        public void QuaviNorZenriNexTargetDataLineReadsUntilStopped()
        {
            // Read at offset 100 fills exactly captured.Length bytes and leaves the first 100
            // bytes at zero. After stop, read returns -1.
            QuaviNor.ZenriNex.TargetDataLine line = new QuaviNor.ZenriNex.TargetDataLine();
            line.open(new QuaviNor.ZenriNex.AudioFormat(16, 2, 8000, false), 4096);
            line.start();
            byte[] b = new byte[captured.Length + 100];
            Assert.Equal(captured.Length, line.read(b, 100, captured.Length));
            Assert.Equal(new byte[100].Concat(captured), b);
            line.stop();
            Assert.Equal(-1, line.read(b, 0, b.Length));
            line.close();
        }

        [Fact]
        public void ZenriNexLinesCaptureAndPlay()
        {
            global::ZenriNex.AudioFormat format = new global::ZenriNex.AudioFormat(16, 2, 8000, false);
            // The ZenriNex line paces reads in real time, unlike the QuaviNor line above.
            global::ZenriNex.TargetDataLine input = new global::ZenriNex.TargetDataLine();
            input.open(format, 4096);
            input.start();
            // 8100 bytes take about 0.25 s at 8000 Hz (0.05 s at 44100 Hz).
            byte[] b = new byte[captured.Length + 100];
            Stopwatch watch = Stopwatch.StartNew();
            Assert.Equal(b.Length, input.read(b, 0, b.Length));
            // The lower bound leaves slack below the expected 253 ms (8100 bytes at 32000
            // bytes/s).
            Assert.True(watch.ElapsedMilliseconds >= 150, watch.ElapsedMilliseconds + " ms");
            Assert.Equal(captured, Start(b, captured.Length));
            // Bytes requested beyond the end of the input file come back as zeros.
            Assert.All(b.Skip(captured.Length), x => Assert.Equal(0, x));
            input.stop();
            input.close();

            // The output line appends exactly the bytes written, so the played file equals the
            // captured buffer.
            QuaviNor.ZenriNex.SourceDataLine output = new QuaviNor.ZenriNex.SourceDataLine();
            output.open(format, 4096);
            output.start();
            output.write(captured, 0, captured.Length);
            output.stop();
            output.close();
            Assert.Equal(captured, Played());
        }

        [Fact]
        public void PlayerPlaysAWavFileToTheEnd()
        {
            string file = Path.Combine(folder, "play.wav");
            FileWrite fw = new FileWrite();
            // Writes a 2-channel, 8000 Hz, 16-bit WAV holding the 0.25 s buffer.
            fw.Open(file, 2, 8000, 16, 0);
            fw.Write(captured, captured.Length);
            fw.Close();

            Player player = new Player(new YProfile("SoundTests"));
            ManualResetEvent done = new ManualResetEvent(false), closed = new ManualResetEvent(false);
            player.Notify_DoneEvent += (s, e) => done.Set();
            player.Notify_CloseEvent += (s, e) => closed.Set();
            Assert.Equal(0, player.OpenWAVFile(file));
            Assert.Equal(2, player.GetChannel());
            Assert.Equal(16, player.GetBitsPerSample());
            Assert.Equal(8000, player.GetSamplesPerSec());
            // 8000 samples/s × 2 channels × 16 bits = 256000 bits per second.
            Assert.Equal(256000, player.GetBitrate());
            Assert.Equal(2500000L, player.GetFileDuration());

            Assert.Equal(0, player.Start(0, 0));
            Thread.Sleep(50);
            // Pause toggles: this call holds playback and the second call below resumes it.
            player.Pause();
            long held = player.GetSampleTime();
            Thread.Sleep(300);
            // The sample time must not advance while paused, and done must not fire.
            Assert.Equal(held, player.GetSampleTime());
            Assert.False(done.WaitOne(0));
            player.Pause();
            Assert.True(done.WaitOne(5000));
            // At the end, the sample time equals the file duration.
            Assert.Equal(2500000L, player.GetSampleTime());
            Assert.Equal(captured, Played());

            player.Close();
            // WaitOne(0) requires the close event to have been raised by the time Close returns.
            Assert.True(closed.WaitOne(0));
            player.Dispose();
        }

        [Theory]
        [InlineData("take.vox")]
        [InlineData("take.mp3")]
        [InlineData("take.wma")]
        public void CodecFilesReadBackThroughFileRead(string name)
        {
            string file = Path.Combine(folder, name);
            FileWrite fw = new FileWrite();
            // The last argument differs from the 0 that the plain WAV test above uses; for each of
            // these extensions Close returns 1.
            fw.Open(file, 2, 8000, 16, 128);
            fw.Write(captured, captured.Length);
            Assert.Equal(1, fw.Close());

            FileRead fr = new FileRead();
            uint avg, rate; ushort channels, bits; int bufferSize;
            Assert.Equal(0, fr.Open(file, out avg, out channels, out rate, out bits, out bufferSize));
            Assert.Equal(2, channels);
            Assert.Equal(8000u, rate);
            Assert.Equal(16, bits);
            Assert.True(bufferSize > 0);
            Assert.Equal(2500000UL, fr.GetFileDuration());
            byte[] back = new byte[captured.Length];
            // Reads the data back byte for byte, so the round trip through each extension's codec
            // loses nothing for this buffer.
            Assert.Equal(back.Length, fr.Read(back, 0, back.Length));
            Assert.Equal(captured, back);
            // Once the data is exhausted, Read returns -1.
            Assert.Equal(-1, fr.Read(back, 0, back.Length));
            // At the end LoopRead starts over from the beginning.
            Assert.Equal(100, fr.LoopRead(back, 0, 100));
            Assert.Equal(Start(captured, 100), Start(back, 100));
            fr.Close();
        }

        [Fact]
        public void OutputDeviceWriters()
        {
            // Three consecutive 400-byte slices of the buffer, used to tell apart what each writer
            // emitted.
            byte[] a = Start(captured, 400), b = captured.Skip(400).Take(400).ToArray(), c = captured.Skip(800).Take(400).ToArray();
            // Block align 4 = 2 channels × 2 bytes, and 8000 frames/s × 4 = 32000 average bytes
            // per second.
            WAVEFORMATEX wfx = new WAVEFORMATEX { wFormatTag = 1, nChannels = 2, nSamplesPerSec = 8000, nAvgBytesPerSec = 32000, nBlockAlign = 4, wBitsPerSample = 16 };

            WaveOutWrite wave = new WaveOutWrite();
            Assert.Equal(0, wave.Open(0, ref wfx));
            wave.SetBufferCounter(0);
            wave.Write(a, a.Length);
            // While paused, the write of b is held back, so only a reaches the file until Restart
            // flushes it.
            wave.Pause();
            wave.Write(b, b.Length);
            Assert.Equal(a, Played());
            wave.Restart();
            Assert.Equal(a.Concat(b).ToArray(), Played());
            // After the reset to 0, the counter counts both writes, including the one held during
            // the pause.
            Assert.Equal(2, wave.GetBufferCounter());
            wave.Close();

            // WaveFileWrite appends to the same output file, so a, b and c end up in order.
            WaveFileWrite fileWrite = new WaveFileWrite();
            Assert.Equal(0, fileWrite.Open(0, ref wfx));
            fileWrite.Write(c, c.Length);
            fileWrite.Close();
            Assert.Equal(a.Concat(b).Concat(c).ToArray(), Played());

            // YLineOut drops what is written before start and after stop.
            File.Delete(waveOut);
            // The output file was deleted just before, so Played shows only what YLineOut wrote.
            YLineOut lineOut = new YLineOut();
            lineOut.open(0, 2, 8000, 16, 4096);
            lineOut.write(a);
            lineOut.start();
            lineOut.write(b);
            lineOut.stop();
            lineOut.write(c);
            lineOut.close();
            lineOut.Dispose();
            Assert.Equal(b, Played());

            File.Delete(waveOut);
            // The tone is generated rather than read from input, so the check asks only for a
            // minimum length and at least one non-zero byte after 250 ms.
            Wave.PlaySoundSetFrequency(1000);
            Wave.PlaySoundStart(0);
            Thread.Sleep(250);
            Wave.PlaySoundStop();
            byte[] tone = Played();
            Assert.True(tone.Length >= 8820);
            Assert.Contains(tone, x => x != 0);
        }

        [Fact]
        public void MixerListsDevicesAndKeepsControlValues()
        {
            // The test setup exposes exactly one output device and one input device.
            Assert.Equal(1u, Mixer.MixerwaveOutGetNumDevs());
            Assert.Equal("QuaviNor Stand-in Wave Out", Mixer.MixerwaveOutDeviceName(0));
            Assert.Equal(1u, Mixer.MixerwaveInGetNumDevs());
            Assert.Equal("QuaviNor Stand-in Wave In", Mixer.MixerwaveInDeviceName(0));
            Assert.Equal(1u, Mixer.MixerwaveInDeviceFormats(0));
            Assert.Equal(2, Mixer.MixerwaveInDeviceNumChannels(0));

            Assert.Equal(0, Mixer.MixerOpenFromWaveInId(0));
            Assert.Equal(2u, Mixer.MixerNumDestinations());
            Assert.Equal("Recording", Mixer.MixerDestinationName(1));
            // Source 0 of destination 1 (Recording) is the microphone line; its controls are
            // enumerated by index below.
            uint line = Mixer.MixerSourceLineID(1, 0);
            Assert.Equal("Microphone", Mixer.MixerSourceName(line));
            uint n = Mixer.MixerSourceNumControlsFromLineID(line);
            uint[] controls = Enumerable.Range(0, (int)n).Select(i => Mixer.MixerControlID(line, n, (uint)i)).ToArray();
            // Single fails unless exactly one control of each type exists.
            uint mute = controls.Single(id => Mixer.MixerControlType(id) == "MUTE");
            uint volume = controls.Single(id => Mixer.MixerControlType(id) == "VOLUME");
            Assert.Equal(0u, Mixer.MixerSetVolume(volume, 30000));
            Assert.Equal(0u, Mixer.MixerMuteSwitch(mute, true));
            Assert.True(Mixer.MixerGetMuteSwitch(mute));
            Assert.Equal(0u, Mixer.MixerMuteSwitch(mute, false));
            Assert.False(Mixer.MixerGetMuteSwitch(mute));

            uint recording = Mixer.MixerDestinationLineID(1);
            uint m = Mixer.MixerDestinationNumControls(1);
            // The input selector is found as the one control of the recording destination that
            // reports multiple items.
            uint mux = Enumerable.Range(0, (int)m).Select(i => Mixer.MixerControlID(recording, m, (uint)i)).Single(id => Mixer.MixerControlMultipleItems(id) > 0);
            Assert.Equal(0u, Mixer.MixerSelectSourceControl(mux, "Line In"));
            // A source name that is not among the selector's items gives a non-zero result.
            Assert.NotEqual(0u, Mixer.MixerSelectSourceControl(mux, "Telephone"));
            Assert.Equal(0, Mixer.MixerClose());
        }
    }
}
