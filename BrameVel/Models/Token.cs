/*
 * The same three token values as ResponseModel, exposed as properties.
 */
namespace BrameVel.Models
{
    public class Token
    {
        public string access_token { get; set; }

        public string token_type { get; set; }

        public string expires_in { get; set; }
    }
}
