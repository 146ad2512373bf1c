/*
 * Access token, token type and expiry, kept as public fields.
 */
namespace BrameVel.Models
{
    public class ResponseModel
    {
        public string access_token;
        public string token_type;
        public string expires_in;

    }
}
