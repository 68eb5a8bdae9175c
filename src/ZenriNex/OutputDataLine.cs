/*
 * Plays sound on the default output device through Native, in the same shape as the input line.
 * open initializes the library and opens an output line with the format's values. start and stop
 * control playback, write hands bytes over, and close closes the line and terminates the library.
 */
namespace ZenriNex
{
    public class OutputDataLine
    {
        /// <summary>
        /// オーディオ出力デバイスを開く
        /// </summary>
        /// <param name="audioFormat">サンプルデータ</param>
        public void open(AudioFormat audioFormat, int bufferSize)
        {
            Native.Initialize();
            //デバイスＩＤ
            int ID = 0;
            //サンプリング周波数
            int FrameRate = audioFormat.getFrameRate();
            //量子化ビット
            int BitsPerSample = audioFormat.getSampleSizeInBits();
            //チャンネル数
            int Channels = audioFormat.getChannels();
            //ブロックアライメント
            int FrameSize = audioFormat.getFrameSize();
            //サンプリング周波数
            int SampleRate = audioFormat.getSampleRate();
            //エンディアン
            bool isBigEndian = audioFormat.isBigEndian();

            //デバイスを取得
            int device = Native.GetDefaultOutputDevice();

            //デバイスを開く
            Native.OutputLineOpen(device, ID, FrameRate, BitsPerSample, Channels, FrameSize, SampleRate, isBigEndian, bufferSize);

        }
        public void start()
        {
            Native.start();
        }
        public void write(byte[] b, int off, int len)
        {
            // The native result is discarded, so callers cannot see how many bytes were taken.
            Native.write(b, off, len);
        }
        public void stop()
        {
            Native.stop();
        }
        public void close()
        {
            Native.close();
            Native.Terminate();
        }


    }
}
