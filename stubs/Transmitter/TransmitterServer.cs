// A stand-in for the transmitter: serves login, get and set of its channel table over TCP on 127.0.0.1,
// one connection after another, as sheep's client writes and reads them.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace sheep.stubs.Transmitter
{
    public class TransmitterServer
    {
        public const byte START_BYTE = 0xFF;
        public const byte END_BYTE = 0xFE;
        public const byte STUFF_BYTE = 0xFD;

        public const byte GET_OP_CODE = 0x01;
        public const byte SET_OP_CODE = 0x02;
        public const byte LOGIN_OP_CODE = 0x09;
        public const byte GET_RESPONSE_OP_CODE = 0x0B;
        public const byte SET_RESPONSE_OP_CODE = 0x0C;
        public const byte LOGIN_RESPONSE_OP_CODE = 0x0F;
        public const byte ERROR_RESPONSE_OP_CODE = 31;

        public const byte VALUE_OUT_OF_RANGE = 8;
        public const byte UNKNOWN_ERROR = 1;

        public const int IN_BOOTLOADER_MODE_CHANNEL_POSTFIX = 0x010010;
        public const int ENTER_BOOTLOADER_MODE_VALUE = 0x32E57DEA;
        public const int LEAVE_BOOTLOADER_MODE_VALUE = 0x6B2C9C8C;

        private string username;
        private string password;
        private Dictionary<int, byte[]> channels;
        private TcpListener listener;

        public TransmitterServer(string username, string password, Dictionary<int, byte[]> channels)
        {
            this.username = username;
            this.password = password;
            this.channels = channels;
        }

        // Listens on 127.0.0.1 (port 0: a free one) and serves in the background; returns the port.
        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private void Serve()
        {
            while (true)
            {
                using (Socket client = listener.AcceptSocket())
                {
                    try
                    {
                        ServeClient(client);
                    }
                    catch (SocketException)
                    {
                    }
                }
            }
        }

        private void ServeClient(Socket client)
        {
            List<byte> received = new List<byte>();
            byte[] buffer = new byte[4096];
            int count;
            while ((count = client.Receive(buffer)) > 0)
            {
                received.AddRange(new ArraySegment<byte>(buffer, 0, count));
                int end;
                while ((end = received.IndexOf(END_BYTE)) >= 0)
                {
                    int start = received.LastIndexOf(START_BYTE, end);
                    if (start >= 0)
                    {
                        client.Send(Answer(Unstuff(received, start + 1, end)));
                    }
                    received.RemoveRange(0, end + 1);
                }
            }
        }

        // The frame's length (4 bytes) and payload, with each STUFF_BYTE pair put back as one byte.
        private static byte[] Unstuff(List<byte> received, int start, int end)
        {
            List<byte> bytes = new List<byte>();
            for (int i = start; i < end; i++)
            {
                bytes.Add(received[i] == STUFF_BYTE ? (byte)(STUFF_BYTE + received[++i]) : received[i]);
            }
            return bytes.ToArray();
        }

        private byte[] Answer(byte[] frame)
        {
            int payload = 4;
            switch (frame[payload])
            {
                case LOGIN_OP_CODE:
                    int usernameLength = frame[payload + 3];
                    int passwordLength = frame[payload + 4];
                    string givenUsername = Encoding.Latin1.GetString(frame, payload + 5, usernameLength);
                    string givenPassword = Encoding.Latin1.GetString(frame, payload + 5 + usernameLength, passwordLength);
                    bool accepted = givenUsername == username && givenPassword == password;
                    return Frame(new List<byte> { LOGIN_RESPONSE_OP_CODE, (byte)(accepted ? 1 : 0) });

                case GET_OP_CODE:
                    int channelCount = BitConverter.ToUInt16(frame, payload + 1);
                    List<byte> answer = new List<byte> { GET_RESPONSE_OP_CODE };
                    answer.AddRange(BitConverter.GetBytes((ushort)channelCount));
                    for (int i = 0; i < channelCount; i++)
                    {
                        int address = BitConverter.ToInt32(frame, payload + 3 + 4 * i);
                        if (!channels.TryGetValue(address, out byte[] value))
                        {
                            return Error(GET_OP_CODE, UNKNOWN_ERROR);
                        }
                        answer.AddRange(BitConverter.GetBytes(address));
                        answer.AddRange(BitConverter.GetBytes((ushort)value.Length));
                        answer.AddRange(BitConverter.GetBytes((ushort)0));
                        answer.AddRange(value);
                    }
                    return Frame(answer);

                case SET_OP_CODE:
                    int channelAddress = BitConverter.ToInt32(frame, payload + 1);
                    int valueLength = BitConverter.ToUInt16(frame, payload + 5);
                    byte[] setValue = new ArraySegment<byte>(frame, payload + 7, valueLength).ToArray();
                    if ((channelAddress & 0xFFFFFF) == IN_BOOTLOADER_MODE_CHANNEL_POSTFIX)
                    {
                        int mode = valueLength == 4 ? BitConverter.ToInt32(setValue, 0) : 0;
                        if (mode != ENTER_BOOTLOADER_MODE_VALUE && mode != LEAVE_BOOTLOADER_MODE_VALUE)
                        {
                            return Error(SET_OP_CODE, VALUE_OUT_OF_RANGE);
                        }
                        setValue = new byte[] { (byte)(mode == ENTER_BOOTLOADER_MODE_VALUE ? 1 : 0) };
                    }
                    channels[channelAddress] = setValue;
                    List<byte> setAnswer = new List<byte> { SET_RESPONSE_OP_CODE };
                    setAnswer.AddRange(BitConverter.GetBytes(channelAddress));
                    return Frame(setAnswer);

                default:
                    return Error(frame[payload], UNKNOWN_ERROR);
            }
        }

        private static byte[] Error(byte opCode, byte errorCode)
        {
            return Frame(new List<byte> { ERROR_RESPONSE_OP_CODE, opCode, errorCode });
        }

        // START_BYTE, the payload's length (4 bytes), the payload and END_BYTE, not stuffed.
        private static byte[] Frame(List<byte> payload)
        {
            List<byte> frame = new List<byte> { START_BYTE };
            frame.AddRange(BitConverter.GetBytes(payload.Count));
            frame.AddRange(payload);
            frame.Add(END_BYTE);
            return frame.ToArray();
        }
    }
}
