/*
 * Reads one framed reply from the socket and turns it into the matching Response subclass. Receive
 * finds START_BYTE, waits for the four length bytes, then keeps reading until the payload and the
 * END_BYTE after it have arrived. The first payload byte selects LoginResponse, GetResponse,
 * SetResponse or ErrorResponse, and the rest is passed to that constructor. Unknown opcodes return
 * null. Bytes before the start byte and after the end byte are discarded with the local buffer.
 * ReadInt, ReadShort and ReadBytes decode the little-endian fields for the subclasses.
 */
using System;
using System.Net.Sockets;

namespace sheep.src
{
    public class Response : Message
    {
        public static Response Receive(Socket socket)
        {
            byte[] data = new byte[socket.ReceiveBufferSize];
            int received = socket.Receive(data);

            int startMessageIndex = Array.IndexOf(data, START_BYTE, 0, received);

            if (startMessageIndex == -1)
            {
                throw new InvalidOperationException("START_BYTE not found.");
            }
            
            // Needs the start byte plus four length bytes, five bytes in all, before the length
            // can be read.
            while (startMessageIndex + 5 > received)
            {
                received = ReceiveMore(socket, data, received, "Insufficient data after START_BYTE.");
            }

            // BitConverter uses the machine's byte order, which is little-endian on x86 and x64.
            int messageLength = BitConverter.ToInt32(data, startMessageIndex + 1);

            if (messageLength < 1)
            {
                throw new InvalidOperationException("Invalid message length.");
            }

            // Waits for the payload plus the end byte. With the start at index 0 and length 3, it
            // loops until 9 bytes are in: the start byte, four length bytes, three payload bytes
            // and END_BYTE at index 8.
            while (messageLength >= received - (startMessageIndex + 5))
            {
                received = ReceiveMore(socket, data, received, "Insufficient data for the full message.");
            }

            // Array.Copy widens each byte into an int element.
            int[] messageBytes = new int[messageLength];
            Array.Copy(data, startMessageIndex + 5, messageBytes, 0, messageLength);

            if (data[startMessageIndex + 5 + messageLength] != END_BYTE)
            {
                throw new InvalidOperationException("END_BYTE not found after message.");
            }

            int opCode = messageBytes[0];
            // Subclasses receive the payload without its opcode, so their index 0 is the first
            // data byte.
            int[] unpackedBytes = new int[messageBytes.Length - 1];
            Array.Copy(messageBytes, 1, unpackedBytes, 0, unpackedBytes.Length);
            switch (opCode)
            {
                case LoginResponse.OP_CODE:
                    return new LoginResponse(unpackedBytes);

                case GetResponse.OP_CODE:
                    return new GetResponse(unpackedBytes);

                case SetResponse.OP_CODE:
                    return new SetResponse(unpackedBytes);

                case ErrorResponse.OP_CODE:
                    return new ErrorResponse(unpackedBytes);

                default:
                    return null;
            }
        }

        // Receives the rest of a message that arrived in several segments; throws with the error if none comes.
        private static int ReceiveMore(Socket socket, byte[] data, int received, string error)
        {
            // Appends after the bytes already held. A zero return means the peer closed the
            // connection.
            int more = socket.Receive(data, received, data.Length - received, SocketFlags.None);
            if (more == 0)
            {
                throw new InvalidOperationException(error);
            }
            return received + more;
        }

        /// <summary>
        /// Little-endian decode of four bytes. For example, [0x78, 0x56, 0x34, 0x12] gives
        /// 0x12345678.
        /// </summary>
        public static int ReadInt(int[] bytes, int start)
        {
            int b1 = bytes[start];
            int b2 = bytes[start + 1];
            int b3 = bytes[start + 2];
            int b4 = bytes[start + 3];

            return b1 + b2 * 0x0100 + b3 * 0x010000 + b4 * 0x01000000;
        }

        /// <summary>
        /// Little-endian decode of two bytes. For example, [0x02, 0x01] gives 0x0102.
        /// </summary>
        public static int ReadShort(int[] bytes, int start)
        {
            int b1 = bytes[start];
            int b2 = bytes[start + 1];
            return b1 + b2 * 0x0100;
        }

        /// <summary>
        /// Copies length elements from start. It throws IndexOutOfRangeException if the range runs
        /// past the array.
        /// </summary>
        public int[] ReadBytes(int[] bytes, int start, int length)
        {
            int[] b = new int[length];
            for (int i = 0; i < length; i++)
            {
                b[i] = bytes[start + i];
            }
            return b;
        }

    }
}
