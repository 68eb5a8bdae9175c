/*
 * Sends messages through a named pipe divided into numbered channels and checks that a reader gets
 * only its own channel's messages, in the order written. Receiver is the callback each message is
 * delivered to. The test thread polls Receiver's list until four messages arrive or ten seconds
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Xunit;
using QuaviNor.Pipe;

namespace QuaviNor.Tests
{
    public class PipeTests
    {
        class Receiver : YPipeReceivable
        {
            public readonly List<byte[]> Received = new List<byte[]>();

            public void ReceivePipeData(byte[] data)
            {
                // Delivery happens off the test thread, so the list is locked here and again while
                // the asserts read it; the copy keeps each message as it arrived.
                lock (Received) Received.Add((byte[])data.Clone());
            }
        }

        /// <summary>
        /// A message of the given length; its first two bytes are the pipe's.
        /// </summary>
        static byte[] Message(string text, int length = 100000)
        {
            // Bytes 0 and 1 stay zero for the writer to fill; the text starts at byte 2 and the
            // rest is zero.
            byte[] message = new byte[length];
            Encoding.ASCII.GetBytes(text).CopyTo(message, 2);
            return message;
        }

        [Fact]
        public void QueuedMessagesReachTheReaderOfTheirChannelInOrder()
        {
            // A fresh name each run keeps this pipe apart from any other.
            string name = "PipeTests" + Guid.NewGuid().ToString("N");
            Receiver receiver = new Receiver(), other = new Receiver();
            YPipeWriter writer = new YPipeWriter(name, 3);
            YPipeReader reader = new YPipeReader(name, 3, receiver);
            // A reader on channel 4 of the same pipe, which should receive nothing.
            YPipeReader otherChannel = new YPipeReader(name, 4, other);

            writer.WriteQue(Message("first"));
            writer.WriteQue(Message("second"));
            // Shorter and longer than a slot: the reader gets each in a slot of its own.
            writer.WriteQue(Message("third", 7));
            writer.WriteQue(Message("fourth", 100010));
            DateTime until = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < until && receiver.Received.Count < 4)
                Thread.Sleep(20);
            // The extra wait lets any further delivery arrive, so a fifth message would fail the
            // count below.
            Thread.Sleep(200);

            lock (receiver.Received)
            {
                Assert.Equal(4, receiver.Received.Count);
                // Messages arrive at their full length.
                Assert.Equal(Message("first").Length, receiver.Received[0].Length);
                Assert.Equal("first", Encoding.ASCII.GetString(receiver.Received[0], 2, 5));
                Assert.Equal("second", Encoding.ASCII.GetString(receiver.Received[1], 2, 6));
                Assert.Equal(new byte[] { 11, 3 }, new byte[] { receiver.Received[1][0], receiver.Received[1][1] });
                Assert.Equal("third", Encoding.ASCII.GetString(receiver.Received[2], 2, 5));
                // Byte 7 lies past the 7-byte message, so the message arrives in a longer,
                // zero-padded buffer.
                Assert.Equal(0, receiver.Received[2][7]);
                Assert.Equal("fourth", Encoding.ASCII.GetString(receiver.Received[3], 2, 6));
            }
            Assert.Empty(other.Received);
        }
    }
}
