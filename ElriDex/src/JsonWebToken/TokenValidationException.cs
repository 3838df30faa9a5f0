/*
 * Exception for token validation failures that carries only a message.
 */
namespace ElriDex.JsonWebToken
{
    public class TokenValidationException : System.Exception
    {
        public TokenValidationException(string message) : base(message)
        {
        }
    }
}
