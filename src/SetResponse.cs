/*
 * Wraps a set reply, whose first four payload bytes echo the channel address little-endian.
 * Application's set helpers only test that a reply has this type. A payload under four bytes
 * throws IndexOutOfRangeException in the constructor.
 */
using System.Linq;
using System.Text;

namespace sheep.src
{
    public class SetResponse : Response
    {

        public const int OP_CODE = 0x0C;

        private int channelAddress;

        public SetResponse(int[] bytes)
        {
            channelAddress = ReadInt(bytes, 0);
        }

        private int GetChannelAddress()
        {
            return channelAddress;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("Set response for ");
            builder.Append("0x" + channelAddress.ToString("x") + "\r\n");

            return builder.ToString();

        }

    }
}
