/*
 * Builds a login request; the constructor writes the opcode, mode, both lengths and both strings
 * after the opcode byte already written by the base constructor.
 */
namespace sheep.src
{
    public class LoginRequest : Request
    {
        public static int OP_CODE = 0x09;

        public static int MODE = 0x07;

        public LoginRequest(string username, string password) : base(OP_CODE)
        {
            WriteByte(OP_CODE);
            WriteByte(MODE);
            // Each length is one byte, so the value wraps above 255.
            WriteByte(username.Length);
            WriteByte(password.Length);
            WriteString(username);
            WriteString(password);
        }
    }
}
