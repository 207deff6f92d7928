/*
 * Holds one channel's address and the header and value byte arrays that GetResponse parsed for it.
 * Either array is null when the reply carried no bytes for that part. GetValue decodes value bytes
 * of length 1, 2 or 4 as a little-endian number, and ToString uses it to build a readable dump of
 * the address, header and value bytes.
 */
using System.Linq;
using System.Text;


namespace sheep.src
{
    public class ChannelValue
    {
        private int channelAddress;
        private int[] headerBytes;
        /// <summary>
        /// Each element holds one byte (0–255) copied from the reply.
        /// </summary>
        private int[] valueBytes;

        public ChannelValue(int channelAddress, int[] headerBytes, int[] valueBytes)
        {
            this.channelAddress = channelAddress;
            this.headerBytes = headerBytes;
            this.valueBytes = valueBytes;
        }

        /// <summary>
        /// The header block is skipped when null or empty. The value block is printed eight bytes
        /// per row.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("0x" + channelAddress.ToString("X") + "\r\n");
            if (HeaderBytes != null && HeaderBytes.Length > 0)
            {
                builder.Append("Header\r\n");
                builder.Append(HeaderBytes.Length + " bytes\r\n");
                for (int i = 0; i < HeaderBytes.Length; i++)
                {
                    builder.Append("0x" + HeaderBytes[i].ToString("X") + " ");
                }
                builder.Append("\r\n");
            }
            if (ValueBytes != null && ValueBytes.Length > 0)
            {
                builder.Append("Value " + GetValueString() + " \r\n");
                builder.Append(ValueBytes.Length + " bytes\r\n");
                int byteRowCount = 8;
                for (int i = 0; i < ValueBytes.Length; i++)
                {
                    // Breaks the line before every eighth byte, so 10 bytes print as a row of 8
                    // and a row of 2.
                    if (i > 0 && i % byteRowCount == 0)
                    {
                        builder.Append("\r\n");
                    }
                    builder.Append("0x" + ValueBytes[i].ToString("X") + " ");
                }
                builder.Append("\r\n\r\n");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Shows an empty string when GetValue returns its long.MaxValue marker for an unsupported
        /// length.
        /// </summary>
        protected string GetValueString()
        {
            long value = GetValue();
            if (value == long.MaxValue)
            {
                return "";
            }
            return value.ToString();
        }


        /// <summary>
        /// Little-endian decode. For example, [0x34, 0x12] gives 0x34 + 0x12 * 256 = 4660. Lengths
        /// other than 1, 2 or 4 return long.MaxValue. ValueBytes must not be null.
        /// </summary>
        public long GetValue()
        {
            long value = long.MaxValue;
            switch (ValueBytes.Length)
            {
                case 1:
                    value = ValueBytes[0];
                    break;
                case 2:
                    value = ValueBytes[0] + ValueBytes[1] * 256;
                    break;
                case 4:
                    value = ValueBytes[0] + ValueBytes[1] * 256 + ValueBytes[2] * 256 * 256 + ValueBytes[3] * 256 * 256 * 256;
                    break;
                default:
                    value = long.MaxValue;
                    break;
            }
            return value;
        }

        public int ChannelAddress
        {
            get { return channelAddress; }
        }

        public int[] HeaderBytes
        {
            get { return headerBytes; }
        }

        public int[] ValueBytes
        {
            get { return valueBytes; }
        }
    }
}
