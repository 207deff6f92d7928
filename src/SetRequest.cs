/*
 * Builds a set request: opcode 0x02, four-byte address, two-byte count, then each value as one
 * byte.
 */
using System.Net.Sockets;

namespace sheep.src
{
    public class SetRequest : Request
    {
        public static int OP_CODE = 0x02;

        public SetRequest(int channelAddress, int[] bytes) : base(OP_CODE)
        {
            WriteInt(channelAddress);
            WriteShort(bytes.Length);
            for (int i = 0; i < bytes.Length; i++)
            {
                WriteByte(bytes[i]);
            }
        }
    }
}
