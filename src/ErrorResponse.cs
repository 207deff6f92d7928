/*
 * Wraps an error reply. It keeps the payload byte at index 1 as the error code and maps two known
 * codes to text.
 */
using System;

namespace sheep.src
{
    public class ErrorResponse : Response
    {

        public const int OP_CODE = 31;

        public const int VALUE_OUT_OF_RANGE = 8;
        public const int EQUIPMENT_UNDER_LOCAL_CONTROL = 17;

        private int errorCode;

        public ErrorResponse(int[] bytes)
        {
            // Payload byte 0 is not used. A payload shorter than two bytes throws
            // IndexOutOfRangeException.
            errorCode = bytes[1];
        }

        public override String ToString()
        {
            return string.Format("ERROR - error code = 0x{0:X} - {1}\r\n", errorCode, GetErrorMessage() );
        }

        public int GetErrorCode()
        {
            return errorCode;
        }

        public string GetErrorMessage()
        {
            switch (errorCode)
            {
                case VALUE_OUT_OF_RANGE:
                    return "Value out of range";

                case EQUIPMENT_UNDER_LOCAL_CONTROL:
                    return "System/Transmitter is in local mode";

                default:
                    // Any code other than the two constants falls through to this message.
                    return "Unknown error";
            }
        }
    }
}
