using System;

namespace QuaviNor
{
    /// <summary>
    /// Blocking recorder over YLineIn: the buffers the input device delivers while the recorder is
    /// started are queued, and readBLIO hands them on in blocks of the caller's size.
    /// </summary>
    public class Recorder
    {
        private YLineIn lineIn;
        // Kept in a field so the delegate stays alive while the native stream holds it.
        private CALLBACKBUFFER dgWaveInData;
        private YQueue queue = new YQueue();
        private volatile bool bStarted;
        private volatile bool bStopped;

        public int open(int deviceId, int channels, int sampleRate, int bitsPerSample)
        {
            lineIn = new YLineIn();
            dgWaveInData = new CALLBACKBUFFER(WaveInData);
            lineIn.SetCallbackFunction(dgWaveInData);
            return lineIn.open(deviceId, channels, sampleRate, bitsPerSample);
        }

        private void WaveInData(byte[] p1, int p2, ref CallBackParam cbp)
        {
            if (!bStarted)
                return;
            byte[] data = new byte[p2];
            Array.Copy(p1, data, p2);
            queue.Enqueue(data);
        }

        public void start()
        {
            bStopped = false;
            bStarted = true;
            lineIn.start();
        }

        /// <summary>
        /// Blocks until b.Length bytes are queued and copies them into b. Returns -1 once stop has
        /// been called; what is still queued is left for readRemain.
        /// </summary>
        public int readBLIO(byte[] b)
        {
            while (!bStopped)
            {
                if (queue.QueueSizeInBytes() >= b.Length)
                {
                    queue.Read(b);
                    return b.Length;
                }
                YSil.Sleep(10);
            }
            return -1;
        }

        /// <summary>
        /// All bytes still queued; empty when none.
        /// </summary>
        public byte[] readRemain()
        {
            byte[] remain = new byte[queue.QueueSizeInBytes()];
            queue.Read(remain);
            return remain;
        }

        public void stop()
        {
            bStarted = false;
            bStopped = true;
            // A stop that comes before open has no line to stop yet.
            if (lineIn != null) lineIn.stop();
        }

        public void close()
        {
            lineIn.close();
        }

        public void Dispose()
        {
            lineIn.Dispose();
        }
    }
}
