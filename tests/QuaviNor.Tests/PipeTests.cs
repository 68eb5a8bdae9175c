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
                lock (Received) Received.Add((byte[])data.Clone());
            }
        }

        /// <summary>
        /// A message fills a whole slot; its first two bytes are the pipe's.
        /// </summary>
        static byte[] Message(string text)
        {
            byte[] message = new byte[100000];
            Encoding.ASCII.GetBytes(text).CopyTo(message, 2);
            return message;
        }

        [Fact]
        public void QueuedMessagesReachTheReaderOfTheirChannelInOrder()
        {
            string name = "PipeTests" + Guid.NewGuid().ToString("N");
            Receiver receiver = new Receiver(), other = new Receiver();
            YPipeWriter writer = new YPipeWriter(name, 3);
            YPipeReader reader = new YPipeReader(name, 3, receiver);
            YPipeReader otherChannel = new YPipeReader(name, 4, other);

            writer.WriteQue(Message("first"));
            writer.WriteQue(Message("second"));
            DateTime until = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < until && receiver.Received.Count < 2)
                Thread.Sleep(20);
            Thread.Sleep(200);

            lock (receiver.Received)
            {
                Assert.Equal(2, receiver.Received.Count);
                Assert.Equal(Message("first").Length, receiver.Received[0].Length);
                Assert.Equal("first", Encoding.ASCII.GetString(receiver.Received[0], 2, 5));
                Assert.Equal("second", Encoding.ASCII.GetString(receiver.Received[1], 2, 6));
                Assert.Equal(new byte[] { 11, 3 }, new byte[] { receiver.Received[1][0], receiver.Received[1][1] });
            }
            Assert.Empty(other.Received);
        }
    }
}
