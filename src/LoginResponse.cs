/*
 * Reads a login reply's result from the first payload byte. Only 1 means success, and an empty
 * payload gives 0, which counts as failure.
 */
using System;

namespace sheep.src
{
    public class LoginResponse : Response
    {

        public const int OP_CODE = 0x0F;

        private int result;

        public LoginResponse(int[] bytes)
        {
            result = 0;
            if (bytes.Length > 0)
            {
                result = bytes[0];
            }
        }

        public int GetResult()
        {
            return result;
        }

        public Boolean IsSuccessResponse()
        {
            return (result == 1);
        }


    }
}
