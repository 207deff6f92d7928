// A stand-in for the transmitter: reads the command line and the channels file, and starts TransmitterServer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace sheep.stubs.Transmitter
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: PORT USERNAME PASSWORD [CHANNELS-FILE]");
                return;
            }
            int port = int.Parse(args[0]);
            string channelsFile = args.Length > 3 ? args[3] : Path.Combine(AppContext.BaseDirectory, "channels.txt");

            Dictionary<int, byte[]> channels = new Dictionary<int, byte[]>();
            foreach (string line in File.ReadAllLines(channelsFile))
            {
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#"))
                {
                    continue;
                }
                channels[Convert.ToInt32(parts[0], 16)] = parts.Skip(1).Select(part => Convert.ToByte(part, 16)).ToArray();
            }

            new TransmitterServer(args[1], args[2], channels).Start(port);
            Console.WriteLine("Transmitter stand-in listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
