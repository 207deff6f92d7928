/*
 * Keeps one static TCP connection to the controller and wraps it in channel read and write
 * helpers. Connect opens the socket and Login sends a LoginRequest and records whether it
 * succeeded. Each helper then sends a Get or Set request and blocks in Response.Receive for the
 * matching reply. There is no locking, so each helper assumes it is the only caller waiting on the
 * socket. Per-rack addresses are built by joining a rack's hex prefix with a six-digit postfix and
 * parsing the result in base 16. Most readers turn error replies, empty replies and exceptions
 * into fallback values (UNKNOWN_VERSION, 0, -1, false) instead of throwing.
 */
using System;
using System.Net.Sockets;
using sheep.src.Control;
using System.Collections.Generic;
using System.Linq;

namespace sheep.src
{
    public static class Application
    {
        public static int NOMENCLATURE_CHANNEL = 0x1000000;

		public static int GV_RF_ON_OFF_CHANNEL = 0x1000023; // GV31  - remote off/on 

		/// <summary>
		/// Read by ReadNumberOfRacks, which takes its first channel value as the rack count.
		/// </summary>
		public static int NUMBER_OF_RACKS_CHANNEL = 0x1000204;

        /// <summary>
        /// Keys are rack numbers 1 to 8. Joined with a postfix, rack 3 gives "0x22" + "010002" =
        /// "0x22010002", which Convert.ToInt32(..., 16) parses to 0x22010002. A rack number outside
        /// the map throws KeyNotFoundException, which each per-rack helper catches.
        /// </summary>
        public static Dictionary<int, string> RACK_CACHE_ADDRESS_MAP = new Dictionary<int, string>
        {
            {1, "0x20"},
            {2, "0x21"},
            {3, "0x22"},
            {4, "0x23"},
            {5, "0x24"},
            {6, "0x25"},
            {7, "0x26"},
            {8, "0x27"}
        };

        /// <summary>
        /// Each postfix is six hex digits, so the rack prefix fills the top byte of the 32-bit
        /// channel address.
        /// </summary>
        public static string RACK_VERSION_CHANNEL_POSTFIX = "010002";
        public static string RACK_BOOTLOADER_VERSION_CHANNEL_POSTFIX = "01001F";
        public static string RACK_IN_BOOTLOADER_MODE_CHANNEL_POSTFIX = "010010";

        /// <summary>
        /// Written to the bootloader-mode channel as four little-endian bytes by
        /// PutRackInBootloaderMode and TakeRackOutOfBootloaderMode.
        /// </summary>
        public static int ENTER_BOOTLOADER_MODE_VALUE = 0x32E57DEA;
        public static int LEAVE_BOOTLOADER_MODE_VALUE = 0x6B2C9C8C;


        /// <summary>
        /// Null means disconnected, and IsConnected checks only this. Logout and Disconnect set it
        /// back to null.
        /// </summary>
        private static Socket socket = null;

        private static bool loggedIn = false;

        public static void Connect(string host, int port)
        {
            // Closes any earlier socket and clears loggedIn before a new socket replaces it.
            Disconnect();
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.Connect(host, port);
            }
            catch (Exception)
            {
                // Nulls the failed socket so IsConnected reports false, then rethrows the original
                // exception to the caller.
                Disconnect();
                throw;
            }
        }

        public static void Disconnect()
        {
            if (IsConnected())
            {
                socket.Close();
                socket = null;
                loggedIn = false;
            }
        }

        public static bool IsConnected()
        {
            return (socket != null);
        }

        /// <summary>
        /// Returns false without touching loggedIn when there is no socket or the reply is not a
        /// LoginResponse. Exceptions from Response.Receive reach the caller.
        /// </summary>
        public static bool Login(string username, string password)
        {

            if (IsConnected())
            {
                LoginRequest request = new LoginRequest(username, password);
                request.Send(socket);
                Response response = Response.Receive(socket);
                // Receive returns null for an unrecognised opcode, which lands here as a failed
                // login.
                if (response != null && response is LoginResponse)
                {
                    loggedIn = ((LoginResponse)response).IsSuccessResponse();
                    return loggedIn;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike Disconnect, this shuts down both directions before closing. It also clears the
        /// rack evaluation map and progress logs and restores the evaluator labels, so the next
        /// session starts from a blank evaluation.
        /// </summary>
        public static void Logout()
        {
            if (IsConnected())
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
                socket = null;
                loggedIn = false;
                EvaluationControl.rackInfoMap.Clear();
                EvaluationControl.evaluatorStatusLabel = "System/Transmitter Evaluation Ready to Start";
                EvaluationControl.evaluatorButtonLabel = "Evaluate System/Transmitter";
                ProgressControl.RackEvaluatorProgressLogClear();
                ProgressControl.RackEvaluatorProgressFullLogClear();
            }
        }

        /// <summary>
        /// Raw access for callers building their own requests. It does no connection check, so the
        /// socket must be open.
        /// </summary>
        public static void SendRequest(Request request)
        {
            request.Send(socket);
        }

        public static Response ReceiveResponse()
        {
            return Response.Receive(socket);
        }

        /// <summary>
        /// Sends a single-address GetRequest and blocks until one reply is parsed.
        /// </summary>
        public static Response GetChannelValue(int channelAddress)
        {
            GetRequest request = new GetRequest(new int[] { channelAddress });
            request.Send(socket);
            Console.WriteLine("Request sent");
            return Response.Receive(socket);
        }

        /// <summary>
        /// Splits value into length bytes, low byte first. For example, value 0x1234 with length 2
        /// gives [0x34, 0x12]. Any higher bytes beyond length are dropped.
        /// </summary>
        public static Response SetChannelValue(int channelAddress, int length, long value)
        {
            int[] values = new int[length];
            long remainder = value;
            for (int i = 0; i < length; i++)
            {
                values[i] = (byte)(remainder & 0xFF);
                remainder = remainder >> 8;
            }

           
            SetRequest request = new SetRequest(channelAddress, values);
            request.Send(socket);
            return Response.Receive(socket);
        }

        public static Boolean IsLoggedIn()
        {
            return loggedIn;
        }

        public static Response GetNomenclature()
        {
            return GetChannelValue(NOMENCLATURE_CHANNEL);
        }

		/// <summary>
		/// Returns 0 for an error reply or an empty channel list. There is no catch here, so socket
		/// and parsing exceptions propagate.
		/// </summary>
		public static int ReadNumberOfRacks()
		{
            Response response = GetChannelValue(NUMBER_OF_RACKS_CHANNEL);
            if (response is ErrorResponse)
            {
                return 0;
            }
            else
            {
                List<ChannelValue> channelValues = ((GetResponse)response).GetChannelValues();
                if (channelValues.Count() < 1)
                {
                    return 0;
                }
                else
                {
                    // GetValue decodes the value bytes little-endian before the narrowing cast.
                    return (int)channelValues[0].GetValue();
                }
            }
		}

        /// <summary>
        /// Returns the four value bytes as dotted decimals, highest index first. Null, short or
        /// error replies and any exception, including an unknown rack, give UNKNOWN_VERSION.
        /// </summary>
        public static string ReadRackVersion(int rackNum)
        {

            try
            {
                
                Response response = GetChannelValue(Convert.ToInt32(RACK_CACHE_ADDRESS_MAP[rackNum] + RACK_VERSION_CHANNEL_POSTFIX, 16));
                if (response is ErrorResponse)
                {
                    return SheepConstants.UNKNOWN_VERSION; 
                }
                else
                {
                    List<ChannelValue> channelValues = ((GetResponse)response).GetChannelValues();
                    if (channelValues.Count() < 1)
                    {
                        return SheepConstants.UNKNOWN_VERSION; 
                    }
                    else
                    {
                        int[] valueBytes = channelValues[0].ValueBytes;
                        if (valueBytes == null || valueBytes.Length < 4)
                        {
                            return SheepConstants.UNKNOWN_VERSION;
                        }

                        string version = "";
						for (int i = 3; i >= 0; i--)
                        {
                            version = version + valueBytes[i];
                            if (i > 0)
							{
								version = version + ".";
							}
                        }
                        return version;
                    }
                }
            }
            catch (Exception)
            {
                return SheepConstants.UNKNOWN_VERSION;
            }    
        }

        /// <summary>
        /// Uses the same dotted format and fallbacks as ReadRackVersion, but reads the bootloader
        /// version channel.
        /// </summary>
        public static string ReadBootloaderVersion(int rackNum)
        {
            try
            {
                Response response = GetChannelValue(Convert.ToInt32(RACK_CACHE_ADDRESS_MAP[rackNum] + RACK_BOOTLOADER_VERSION_CHANNEL_POSTFIX, 16));
                if (response is ErrorResponse)
                {
                    return SheepConstants.UNKNOWN_VERSION; 
                }
                else
                {
                    List<ChannelValue> channelValues = ((GetResponse)response).GetChannelValues();
                    if (channelValues.Count() < 1)
                    {
                        return SheepConstants.UNKNOWN_VERSION; 
                    }
                    else
                    {
                        int[] valueBytes = channelValues[0].ValueBytes;
                        if (valueBytes == null || valueBytes.Length < 4)
                        {
                            return SheepConstants.UNKNOWN_VERSION; 
                        }

                        string version = "";
                        for (int i = 3; i >= 0; i--)
                        {
                            version = version + valueBytes[i];
                            if (i > 0)
                            {
                                version = version + ".";
                            }
                        }
                        return version;
                    }
                }
            }
            catch (Exception)
            {
                return SheepConstants.UNKNOWN_VERSION;
            }
        }

        /// <summary>
        /// Returns -1 for an error reply or any exception. A null value array throws here and is
        /// caught, so it also gives -1. It returns 0 when the reply lists no channels. Otherwise it
        /// returns the lowest value byte.
        /// </summary>
        public static int CheckIfRackInBootloaderMode(int rackNum)
        {
            
            try
            {
                Response response = GetChannelValue(Convert.ToInt32(RACK_CACHE_ADDRESS_MAP[rackNum] + RACK_IN_BOOTLOADER_MODE_CHANNEL_POSTFIX, 16));
                if (response is ErrorResponse)
                {
                    return -1;
                }
                else
                {
                    List<ChannelValue> channelValues = ((GetResponse)response).GetChannelValues();
                    if (channelValues.Count() < 1)
                    {
                        return 0; 
                    }
                    else
                    {
                        int[] valueBytes = channelValues[0].ValueBytes;
                        if (valueBytes.Length< 1)
                        {
                            return 0;
                        }

                        return valueBytes[0];
                    }
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// True only when the controller answers with a SetResponse. An error reply, any other or
        /// null reply, or an exception all give false.
        /// </summary>
        public static Boolean PutRackInBootloaderMode(int rackNum)
        {
            try
            {
                int channelAddress = Convert.ToInt32(RACK_CACHE_ADDRESS_MAP[rackNum] + RACK_IN_BOOTLOADER_MODE_CHANNEL_POSTFIX, 16);
				int length = 4;
				Response response = SetChannelValue(channelAddress, length, ENTER_BOOTLOADER_MODE_VALUE);
				if (response is ErrorResponse)
				{
					return false;
				} else if (response is SetResponse)
				{
					return true;
				} else
				{
					return false;
				}   				
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Mirrors PutRackInBootloaderMode, but writes LEAVE_BOOTLOADER_MODE_VALUE to the same
        /// channel.
        /// </summary>
        public static Boolean TakeRackOutOfBootloaderMode(int rackNum)
        {
            try
            {
                int channelAddress = Convert.ToInt32(RACK_CACHE_ADDRESS_MAP[rackNum] + RACK_IN_BOOTLOADER_MODE_CHANNEL_POSTFIX, 16);
                int length = 4;
                Response response = SetChannelValue(channelAddress, length, LEAVE_BOOTLOADER_MODE_VALUE);
                if (response is ErrorResponse)
                {
                    return false;
                } else if (response is SetResponse)
                {
                    return true;
                } else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

		/// <summary>
		/// Returns the lowest byte of the RF channel, or -1 on an error reply, no values, or an
		/// exception.
		/// </summary>
		public static int IsRFOn()
		{
            try
            {
                Response response = GetChannelValue(GV_RF_ON_OFF_CHANNEL);
                if (response is ErrorResponse)
                {
                    return -1;
                }
                else
                {
                    List<ChannelValue> channelValues = ((GetResponse)response).GetChannelValues();
                    if (channelValues.Count() < 1)
                    {
                        return -1;
                    }
                    else
                    {
                        int[] valueBytes = channelValues[0].ValueBytes;
                        if (valueBytes.Length < 1)
                        {
                            return -1;
                        }

                        return valueBytes[0];
                    }
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public static Boolean ToggleRF(Boolean onOff)
        {
            try
            {

                // Convert.ToInt32 maps true to 1 and false to 0, which is sent as a single byte.
                int value = Convert.ToInt32(onOff);

                int length = 1;
                Response response = SetChannelValue(GV_RF_ON_OFF_CHANNEL, length, value);
                if (response is ErrorResponse)
                {
                    return false;
                }
                else if (response is SetResponse)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
