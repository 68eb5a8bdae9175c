using System;
using System.Collections.Generic;
using System.IO;

namespace QuaviNor
{
    /// <summary>
    /// Thread-safe first-in first-out queue of byte arrays that can also be read and refilled byte
    /// by byte at its front.
    /// </summary>
    public class YQueue
    {
        LinkedList<byte[]> queue = new LinkedList<byte[]>();
        int sizeInBytes = 0;

        public void Enqueue(byte[] data)
        {
            lock (queue)
            {
                queue.AddLast(data);
                sizeInBytes += data.Length;
            }
        }

        public byte[] Dequeue()
        {
            lock (queue)
            {
                byte[] data = queue.First.Value;
                queue.RemoveFirst();
                sizeInBytes -= data.Length;
                return data;
            }
        }

        public int Count()
        {
            lock (queue) return queue.Count;
        }

        public int QueueSizeInBytes()
        {
            lock (queue) return sizeInBytes;
        }

        /// <summary>
        /// Takes the first b.Length bytes off the front, across arrays; throws
        /// EndOfStreamException when fewer are held.
        /// </summary>
        public void Read(byte[] b)
        {
            lock (queue)
            {
                if (sizeInBytes < b.Length)
                    throw new EndOfStreamException();
                int done = 0;
                while (done < b.Length)
                {
                    byte[] first = queue.First.Value;
                    queue.RemoveFirst();
                    sizeInBytes -= first.Length;
                    int n = Math.Min(first.Length, b.Length - done);
                    Array.Copy(first, 0, b, done, n);
                    done += n;
                    // What is left of a partly read array goes back to the front.
                    if (n < first.Length)
                        Write(first, n, first.Length - n);
                }
            }
        }

        /// <summary>
        /// Puts count bytes of b, from offset, back at the front of the queue.
        /// </summary>
        public void Write(byte[] b, int offset, int count)
        {
            byte[] front = new byte[count];
            Array.Copy(b, offset, front, 0, count);
            lock (queue)
            {
                queue.AddFirst(front);
                sizeInBytes += count;
            }
        }
    }
}
