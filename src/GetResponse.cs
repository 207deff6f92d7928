/*
 * Parses a get reply payload, with the opcode already removed, into ChannelValue objects. The
 * payload is a 16-bit count, then for each channel a 32-bit address, a 16-bit total data length
 * and a 16-bit header length, followed by the data. The header takes the first header-length bytes
 * of that data and the value takes the rest. Everything is little-endian and is read with
 * Response.ReadInt and ReadShort. Truncated input throws InvalidOperationException instead of
 * returning partial results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace sheep.src
{
    public class GetResponse : Response
    {

        public const int OP_CODE = 0x0B;

        private List<ChannelValue> channelValues;

        public GetResponse(int[] bytes)
        {
            if (bytes.Length < 2)
            {
                throw new InvalidOperationException("Insufficient data for channel count.");
            }
            int numberOfChannelValues = ReadShort(bytes, 0); // index 0
            int index = 2;
            channelValues = new List<ChannelValue>();
            for (int i = 0; i < numberOfChannelValues; i++)
            {
                // The address and the two length fields need eight bytes before any data can be
                // read.
                if (index + 8 > bytes.Length)
                {
                    throw new InvalidOperationException("Insufficient data for channel value.");
                }
                int channelAddress  = ReadInt(bytes, index);
                index = index + 4;
                int valuedataLength = ReadShort(bytes, index); // 2 bytes
                index = index + 2;
                int headerLength = ReadShort(bytes, index); // 2 bytes
                index = index + 2;
                // Rejects a declared data length that runs past the end of the payload.
                if (valuedataLength > bytes.Length - index)
                {
                    throw new InvalidOperationException("Insufficient data for channel value.");
                }
                int[] headerBytes = null;
                int[] valueBytes = null;
                if (valuedataLength > 0)
                {
                    // For example, total 6 with header 2 gives 2 header bytes and 4 value bytes.
                    // If the header is larger than the total, neither array is read.
                    if (headerLength > 0 && headerLength <= valuedataLength)
                    {
                        headerBytes = ReadBytes(bytes, index, headerLength);
                        index = index + headerLength;
                    }
                    int valueLength = valuedataLength - headerLength;
                    if (valueLength > 0)
                    {
                        valueBytes = ReadBytes(bytes, index, valueLength);
                        index = index + valueLength;
                    }
                }
                // Arrays stay null for a part with no bytes, so readers of ChannelValue must check
                // for null.
                channelValues.Add(new ChannelValue(channelAddress, headerBytes, valueBytes));
            }
        }

        public List<ChannelValue> GetChannelValues()
        {
            return channelValues;
        }

        public override string ToString()
        {

            StringBuilder builder = new StringBuilder();

            builder.Append("Get Response for " + channelValues.Count + " channel(s)\r\n");
            foreach (ChannelValue channelValue in channelValues)
            {
                builder.Append(channelValue.ToString());
            }

            return builder.ToString();

        }

    }
}
