/*
 * Builds a request body in a 1024-byte buffer, starting with the opcode. The Write methods append
 * values little-endian. Send calls Pack, which frames the body as START_BYTE, a four-byte
 * little-endian body length, the body, then END_BYTE. Every length byte and body byte of 0xFD or
 * more is escaped as STUFF_BYTE followed by the byte minus 0xFD. The length counts the unescaped
 * body bytes, opcode included. Pack rebuilds the frame on each call, so Send can be repeated. A
 * body longer than 1024 bytes throws IndexOutOfRangeException.
 */
using System;
using System.Net.Sockets;

namespace sheep.src
{
    public class Request
    {
        protected byte[] bytes;

        private int length;

        private byte[] packedBytes;

        private int packedLength;

        public Request(int opCode)
        {
            bytes = new byte[1024];
            length = 0;
            WriteByte(opCode);
        }

        public void Send(Socket socket)
        {
            Pack();
            socket.Send(packedBytes, 0, packedLength, SocketFlags.None);
        }

        /// <summary>
        /// For example, body [0x01, 0xFE, 0x05] packs to FF 03 00 00 00 01 FD 01 05 FE. The start
        /// and end bytes are written directly, never escaped.
        /// </summary>
        public void Pack()
        {
            packedBytes = new byte[1024];
            packedLength = 0;

            packedBytes[packedLength++] = Message.START_BYTE;
            int remainder = length;
            int b = remainder & 0x0FF;
            PackByte(b);
            b = (remainder & 0x0FF00) >> 8;
            PackByte(b);
            b = (remainder & 0x0FF0000) >> 16;
            PackByte(b);
            b = (int)((remainder & 0x0FF000000L) >> 24);
            PackByte(b);


            for (int i = 0; i < length; i++)
            {
                PackByte(bytes[i]);
            }
            packedBytes[packedLength++] = Message.END_BYTE;
        }

        /// <summary>
        /// Prints both the body and the packed frame. The frame is empty until Pack or Send has
        /// run.
        /// </summary>
        public void Dump()
        {
            Console.WriteLine("length = " + length);
            for (int i = 0; i < length; i++)
            {
                Console.WriteLine("[" + i + "] = 0x" + bytes[i].ToString("x"));
            }
            Console.WriteLine("packedLength = " + packedLength);
            for (int i = 0; i < packedLength; i++)
            {
                Console.WriteLine("[" + i + "] = 0x" + packedBytes[i].ToString("x"));
            }
        }

        /// <summary>
        /// Maps 0xFD to FD 00, 0xFE to FD 01 and 0xFF to FD 02. This keeps the start and end values
        /// out of the frame's contents.
        /// </summary>
        protected void PackByte(int b)
        {
            if (b >= Message.STUFF_BYTE)
            {
                packedBytes[packedLength++] = Message.STUFF_BYTE;
                packedBytes[packedLength++] = (byte)(b - Message.STUFF_BYTE);
            }
            else
            {
                packedBytes[packedLength++] = (byte)b;
            }
        }

        protected void WriteByte(int b)
        {
            bytes[length++] = (byte)b;
        }

        /// <summary>
        /// Keeps only each char's low byte, one byte per character.
        /// </summary>
        protected void WriteString(string s)
        {
            foreach (char c in s)
            {
                WriteByte(c);
            }
        }

        protected void WriteShort(int i)
        {
            WriteByte(i & 0x00FF);
            WriteByte((i & 0xFF00) >> 8);
        }
        /// <summary>
        /// For example, 0x12345678 is written as 78 56 34 12. The long mask on the top byte stops
        /// negative values from sign-extending.
        /// </summary>
        protected void WriteInt(int i)
        {
            WriteByte(i & 0x000000FF);
            WriteByte((i & 0x0000FF00) >> 8);
            WriteByte((i & 0x00FF0000) >> 16);
            WriteByte((int)((i & 0xFF000000L) >> 24));
        }
    }
}
