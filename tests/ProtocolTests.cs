/*
 * Checks how the client parses replies: a product line lookup, a GET response shorter than its
 * channel count, and a reply that arrives in separate TCP segments or is cut off. The assembly
 * attribute turns off parallel runs for every test class, since all of them use the static
 * Application.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using sheep.src;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace sheep.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void ProductLineGetFindsBoardNumbersOfItsList()
        {
            // Board number 154 is expected to map to the product line named "NX", and a number not
            // in the list gives null.
            Assert.Equal("NX", ProductLine.Get(154).GetName());
            Assert.Null(ProductLine.Get(999));
        }

        [Fact]
        public void GetResponseShorterThanItsChannelCountThrows()
        {
            // two channels announced, one given: address 0x01000204, data length 1, header length 0, value 2
            int[] bytes = { 2, 0, 0x04, 0x02, 0x00, 0x01, 1, 0, 0, 0, 2 };
            Assert.Throws<InvalidOperationException>(() => new GetResponse(bytes));
        }

        // Answers one request with the pieces of a reply, sent apart, and then closes.
        private static int AnswerInPieces(params byte[][] pieces)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(() =>
            {
                using (Socket transmitter = listener.AcceptSocket())
                {
                    // NoDelay and the pauses make each piece leave as its own segment, so the
                    // client has to join several reads into one frame.
                    transmitter.NoDelay = true;
                    transmitter.Receive(new byte[1024]);
                    foreach (byte[] piece in pieces)
                    {
                        transmitter.Send(piece);
                        Thread.Sleep(100);
                    }
                }
                listener.Stop();
            });
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void ReplySplitAcrossSegmentsIsReadWholeAndACutOneThrows()
        {
            // Joined, the pieces form the start byte, length 2, the login response code, 1 for
            // accepted, and the end byte.
            Application.Connect("127.0.0.1", AnswerInPieces(new byte[] { 0xFF, 2, 0 }, new byte[] { 0, 0, 0x0F }, new byte[] { 1, 0xFE }));
            Assert.True(Application.Login("admin", "secret"));
            Application.Disconnect();

            // This reply stops after the response code, with no accepted flag and no end byte, and
            // then the socket closes.
            Application.Connect("127.0.0.1", AnswerInPieces(new byte[] { 0xFF, 2, 0, 0, 0, 0x0F }));
            Assert.Throws<InvalidOperationException>(() => Application.Login("admin", "secret"));
            Application.Disconnect();
        }
    }
}
