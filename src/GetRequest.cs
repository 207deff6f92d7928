/*
 * Builds a get request: opcode 0x01, a little-endian 16-bit count, then each channel address as
 * four little-endian bytes.
 */
using System.Net.Sockets;

namespace sheep.src
{
    public class GetRequest : Request
    {
        public static int OP_CODE = 0x01;

        public GetRequest(int[] channelAddresses) : base(OP_CODE)
        {
            WriteShort(channelAddresses.Length);
            for (int i = 0; i < channelAddresses.Length; i++)
            {
                WriteInt(channelAddresses[i]);
            }
        }
    }
}
