/*
 * Passes fixed-size messages between processes through a shared file that one side writes and the
 * other polls. Both constructors go through Pipe, which builds the file path from the pipe name
 * and channel, allocates the buffers and starts a YSil handed this object; Run then opens the file
 * and loops for the rest of the object's life. The writer empties the file, then sends queued
 * messages, at most one every 50 ms. The reader waits for the file to exist, then polls every 10
 * ms, takes a whole slot stamped with its channel and zeroes it, which lets the writer reuse the
 * slot.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace QuaviNor.Pipe
{
    public class YPipe:YRunnable
    {
        YSil sil;
        string PipeName;
        FileStream fs;
        /// <summary>
        /// Scratch space for the writer's slot check, and also the lock that serialises Write.
        /// </summary>
        byte[] writeBuffer;
        byte[] readBuffer;
        /// <summary>
        /// All zeros; written over a slot once the reader has taken it, so the writer no longer
        /// sees marker 11 there.
        /// </summary>
        byte[] zeroBuffer;
        /// <summary>
        /// Byte offsets of the slot each side uses next; with one slot of bufferLength, both return
        /// to 0 after every message.
        /// </summary>
        long positionRead = 0;
        long positionWrite = 0;
        int numberOfSlots = 1;
        int bufferLength = 100000;
        string Path;
        /// <summary>
        /// 0 for a reader and 1 for a writer, and Run picks its loop from this; with the initial
        /// -1, Run would run neither loop.
        /// </summary>
        int ReaderOrWriter = -1;
        /// <summary>
        /// Counts messages taken since the last reset; every 300th Read call clears it and stamps
        /// dt.
        /// </summary>
        long readCounter = 0;
        long timeCounter = 0;
        DateTime dt = DateTime.Now;
        YQueue writerQue;
        YPipeReceivable receiver;
        byte channel;
        AutoResetEvent waitEvent;
        FileSystemWatcher fsWatcher;

        public YPipe(string PipeName,byte channel, YPipeReceivable receiver)
        {
            waitEvent = new AutoResetEvent(false);
            fsWatcher = new FileSystemWatcher();
            fsWatcher.Changed+=new FileSystemEventHandler(fsWatcher_Changed);

            ReaderOrWriter = 0;
            PipeReceiver(receiver);
            Pipe(PipeName, channel);
        }

        void fsWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            waitEvent.Set();
        }

        public YPipe(string PipeName, byte channel)
        {
            ReaderOrWriter = 1;
            Pipe(PipeName, channel);
        }

        private void Pipe(string PipeName,byte channel)
        {
            this.PipeName = PipeName;
            this.channel = channel;
            // The parameter is reused as the file name: pipe "Audio" on channel 3 gives
            // "Audio_3_", so each channel has its own file in the pipe folder.
            PipeName = string.Format("{0}_{1}_",this.PipeName, channel);
            // The pipe folder is the same for every process of this user, as the profiles' is.
            string folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "QuaviNor", "pipe");
            YAPI.YPathNotExitsThenCreateIt(folder);
            Path = System.IO.Path.Combine(folder, PipeName);
            // Only the reader has a watcher, and a watcher watches a folder.
            if (fsWatcher != null) fsWatcher.Path = folder;
            writeBuffer = new byte[bufferLength];
            readBuffer = new byte[bufferLength];
            zeroBuffer = new byte[bufferLength];
            writerQue = new YQueue();
            sil = new YSil(this);
            sil.Start();
        }
        private void PipeReceiver(YPipeReceivable receiver)
        {
            this.receiver = receiver;
        }
        public void WriteQue(byte[] data)
        {
            // Nothing is written here; Run's writer loop sends at most one queued message on each
            // 50 ms pass.
            writerQue.Enqueue(data);
        }
        public int Write(byte[] data)
        {
            // One message at a time: the caller's and the queue's share the file position.
            lock (writeBuffer) return Write(data, 0, data.Length);
        }

        private int Write(byte[] data, int offset, int length)
        {
            // The marker and channel overwrite the caller's first two bytes in place, so data must
            // be at least 2 long and those bytes carry no payload.
            data[0] = 11;
            data[1] = channel;
            int written=0;
            // For example, a 300-byte message becomes a 100000-byte slot whose last 99700 bytes
            // are zero; only the copy grows, and the caller's array keeps its length.
            if (length < bufferLength)
            {
                // A message fills a whole slot, which the reader takes only whole: a shorter one
                // is padded with zeros.
                byte[] slot = new byte[bufferLength];
                Array.Copy(data, offset, slot, 0, length);
                data = slot; offset = 0; length = bufferLength;
            }

            // The writer waits until the slot is not yet whole or does not start with marker 11,
            // meaning the reader has consumed the previous message.
            while (true)
            {
                try
                {
                    fs.Seek(positionWrite, SeekOrigin.Begin);
                    int read = fs.Read(writeBuffer, 0, bufferLength);
                    if (read < bufferLength || writeBuffer[0] != 11)
                        break;//slot not whole yet, or consumed
                    YSil.Sleep(10);
                }
                catch
                {
                    // Any exception is swallowed here and the check is retried after 10 ms, with
                    // no limit.
                    YSil.Sleep(10);
                }
            }
            while (true)
            {
                try
                {
                    fs.Seek(positionWrite, SeekOrigin.Begin);
                    // While the range is locked, a Lock on the same range from the other process
                    // throws; both sides catch that and retry later.
                    fs.Lock(positionWrite, length);
                    fs.Write(data, offset, length);
                    fs.Flush();
                    fs.Unlock(positionWrite, length);
                    written=length;
                    positionWrite += length;
                    // With numberOfSlots 1 the limit is 100000, so after every full-slot write the
                    // position goes back to 0.
                    if (positionWrite >= bufferLength * numberOfSlots)
                    {
                        positionWrite = 0;
                    }
                    break;
                }
                catch
                {
                    YSil.Sleep(10);
                }
            }
            return written;
        }

        public void Run()
        {
            if (ReaderOrWriter == 0)
            {
                while (true)
                {
                    try{
                        // FileMode.Open fails until the writer has created the file, so the reader
                        // retries every 10 ms.
                        if (ReaderOrWriter == 0)
                            fs = new FileStream(Path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                        break;
                    }catch{}
                    YSil.Sleep(10);
                }
                // Polls forever, so Run never returns for either role.
                while (true)
                {
                    ReadPipe();
                    YSil.Sleep(10);
                }
            }
            else if (ReaderOrWriter == 1)
            {
                while (true)
                {
                    try{
                        // FileMode.Create empties any earlier file, so slots left over from before
                        // are dropped when a writer starts.
                        fs = new FileStream(Path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                        break;
                    }catch{}
                    YSil.Sleep(10);
                }
                while (true)
                {
                    if (writerQue.Count() > 0)
                    {
                        // This goes through the public Write, so it takes the same lock as callers
                        // that write directly.
                        Write(writerQue.Dequeue());
                    }
                    YSil.Sleep(50);
                }
            }
        }

        public void ReadPipe()
        {
            // readBuffer is reused on every poll and is the same array passed to the receiver, so
            // a receiver that keeps the data must copy it before the next poll.
            Read(ref readBuffer);
        }

        public int Read(ref byte[] data)
        {
            return Read(ref data, 0, data.Length);
        }

        public int Read(ref byte[] data, int offset, int length)
        {
            int taken = 0;
            try
            {
                fs.Seek(positionRead, SeekOrigin.Begin);
                // A short read means the writer has not yet filled the slot, so nothing is taken
                // on this poll.
                int bytesRead = fs.Read(data, 0, length);
                if (bytesRead == length)
                {
                    if (data[0] == 11)
                    {
                        // A slot stamped with another channel is left in place and is read again
                        // on every later poll.
                        if (data[1] == channel)
                        {
                            fs.Seek(positionRead, SeekOrigin.Begin);

                            fs.Lock(positionRead, length);
                            // Zeroing the slot clears marker 11, which is what the writer's wait
                            // loop checks before it reuses the position.
                            fs.Write(zeroBuffer, 0, length);
                            fs.Flush();
                            fs.Unlock(positionRead, length);
                            taken = length;
                            positionRead += length;
                            if (positionRead >= bufferLength * numberOfSlots)
                            {
                                positionRead = 0;
                            }
                            if (receiver != null)
                            {
                                // The receiver gets the whole slot, padding included, and is
                                // called only after the slot is zeroed, so the writer may already
                                // be refilling it.
                                receiver.ReceivePipeData(data);
                            }
                            readCounter++;
                        }
                    }
                }
            }
            catch (System.IO.IOException)
            {
                // Only IOException is caught: -1 marks a failed poll and leaves the position
                // unchanged.
                taken = -1;
            }
            // With the 10 ms sleep between polls, 300 calls span at least 3 seconds.
            if (++timeCounter % 300 == 0)
            {
                readCounter = 0;
                dt = DateTime.Now;
            }
            return taken;
        }

    }
}
