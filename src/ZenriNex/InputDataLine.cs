/*
 * Records from the default input device through Native. open initializes the library and opens a
 * line with the format's values. start and stop control capture, and read copies captured bytes
 * out. close closes the line and terminates the library. open is the only method that initializes,
 * so it must come first.
 */
namespace ZenriNex
{
    /// <summary>
    /// オーディオ入力クラス
    /// </summary>
    public class InputDataLine
    {
        /// <summary>
        /// オーディオ入力デバイスを開く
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
            int device = Native.GetDefaultInputDevice();

            //デバイスを開く
            Native.InputLineOpen(device, ID, FrameRate, BitsPerSample, Channels, FrameSize, SampleRate, isBigEndian, bufferSize);

        }
        public void start()
        {
            Native.start();
        }

        public int read(byte[] b, int off, int len)
        {
            return Native.read(b, off, len);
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
