/*
 * Runs the client Application against a TransmitterServer on a free loopback port, checking login,
 * rack and version reads, bootloader mode, RF, the nomenclature and what Logout resets. TwoRacks
 * supplies the channel table, and LogIn starts a new server and logs in to it. Because Application
 * is static, each test ends with Logout.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using sheep.src;
using sheep.src.Control;
using sheep.stubs.Transmitter;
using Xunit;

namespace sheep.Tests
{
    public class ApplicationTests
    {
        public const string USERNAME = "admin";
        public const string PASSWORD = "secret";

        internal static Dictionary<int, byte[]> TwoRacks()
        {
            return new Dictionary<int, byte[]>
            {
                { 0x01000000, new byte[] { 0x4E, 0x58, 0x35 } },
                { 0x01000023, new byte[] { 0 } },
                { 0x01000204, new byte[] { 2 } },
                { 0x20010002, new byte[] { 4, 3, 2, 1 } },
                { 0x2001001F, new byte[] { 7, 0, 0, 1 } },
                { 0x20010010, new byte[] { 0 } },
                { 0x21010002, new byte[] { 5, 3, 2, 1 } },
                { 0x2101001F, new byte[] { 7, 0, 0, 1 } },
                { 0x21010010, new byte[] { 0 } }
            };
        }

        internal static void LogIn(Dictionary<int, byte[]> channels)
        {
            // Each call starts its own server with its own table, so one test's channel writes do
            // not reach another.
            int port = new TransmitterServer(USERNAME, PASSWORD, channels).Start(0);
            Application.Connect("127.0.0.1", port);
            Assert.True(Application.Login(USERNAME, PASSWORD));
        }

        [Fact]
        public void LoginIsAcceptedOnlyWithTheTransmittersPassword()
        {
            // In Latin-1 the characters 0xFD, 0xFE and 0xFF are the stuff, end and start bytes. A
            // match therefore needs the client to stuff them and the server to undo the stuffing.
            string stuffedPassword = "pa\u00FDs\u00FEs\u00FF";
            int port = new TransmitterServer(USERNAME, stuffedPassword, TwoRacks()).Start(0);

            Application.Connect("127.0.0.1", port);
            Assert.False(Application.Login(USERNAME, PASSWORD));
            Assert.False(Application.IsLoggedIn());
            Application.Disconnect();

            Application.Connect("127.0.0.1", port);
            Assert.True(Application.Login(USERNAME, stuffedPassword));
            Assert.True(Application.IsLoggedIn());

            // A listener started and stopped at once leaves a port with nothing listening. Connect
            // is expected to throw there and to leave the earlier session neither connected nor
            // logged in.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Assert.Throws<SocketException>(() => Application.Connect("127.0.0.1", closedPort));
            Assert.False(Application.IsConnected());
            Assert.False(Application.IsLoggedIn());
        }

        [Fact]
        public void ReadsTheRacksAndTheirVersions()
        {
            LogIn(TwoRacks());

            Assert.Equal(2, Application.ReadNumberOfRacks());
            Assert.Equal("1.2.3.4", Application.ReadRackVersion(1));
            Assert.Equal("1.0.0.7", Application.ReadBootloaderVersion(2));
            Assert.Equal(SheepConstants.UNKNOWN_VERSION, Application.ReadRackVersion(3));
            Assert.Equal(SheepConstants.UNKNOWN_VERSION, Application.ReadBootloaderVersion(3));
            Assert.Equal(SheepConstants.UNKNOWN_VERSION, Application.ReadRackVersion(9));
            Application.Logout();
        }

        [Fact]
        public void PutsARackInAndOutOfBootloaderMode()
        {
            LogIn(TwoRacks());

            Assert.True(Application.PutRackInBootloaderMode(2));
            Assert.Equal(1, Application.CheckIfRackInBootloaderMode(2));
            Assert.True(Application.TakeRackOutOfBootloaderMode(2));
            Assert.Equal(0, Application.CheckIfRackInBootloaderMode(2));

            // On a bootloader-mode channel the server accepts only its two mode values and answers
            // anything else with VALUE_OUT_OF_RANGE, which ErrorResponse is expected to show as
            // "Value out of range".
            Response refused = Application.SetChannelValue(0x21010010, 4, 1);
            Assert.Equal("Value out of range", Assert.IsType<ErrorResponse>(refused).GetErrorMessage());
            Application.Logout();
        }

        [Fact]
        public void TogglesRF()
        {
            LogIn(TwoRacks());

            Assert.True(Application.ToggleRF(true));
            Assert.Equal(1, Application.IsRFOn());
            Assert.True(Application.ToggleRF(false));
            Assert.Equal(0, Application.IsRFOn());
            Application.Logout();
        }

        [Fact]
        public void ReadsTheNomenclature()
        {
            LogIn(TwoRacks());

            GetResponse response = Assert.IsType<GetResponse>(Application.GetNomenclature());
            // The value bytes come back exactly as TwoRacks gives them under 0x01000000.
            Assert.Equal(new int[] { 0x4E, 0x58, 0x35 }, response.GetChannelValues()[0].ValueBytes);
            Application.Logout();
        }

        [Fact]
        public void LogoutResetsTheEvaluatorAndTheConnection()
        {
            LogIn(TwoRacks());
            EvaluationControl.Evaluate();

            // Logout alone is expected to undo the evaluation: the map, both labels and both logs
            // return to their starting state, and the connection closes.
            Application.Logout();

            Assert.Empty(EvaluationControl.rackInfoMap);
            Assert.Equal("System/Transmitter Evaluation Ready to Start", EvaluationControl.evaluatorStatusLabel);
            Assert.Equal("Evaluate System/Transmitter", EvaluationControl.evaluatorButtonLabel);
            Assert.Empty(ProgressControl.GetRackEvaluatorProgressLog());
            Assert.Empty(ProgressControl.GetRackEvaluatorProgressFullLog());
            Assert.False(Application.IsConnected());
            Assert.False(Application.IsLoggedIn());
        }
    }
}
