/*
 * Framing byte values shared by requests and responses: start, end and stuffing marker.
 */
namespace sheep.src
{
    public class Message
    {
        public static byte START_BYTE = 0xFF;

        public static byte END_BYTE = 0xFE;

        public static byte STUFF_BYTE = 0xFD;

        public Message()
        {

        }
    }
}
