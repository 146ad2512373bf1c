/*
 * Username and password for login, with a CheckForAD flag.
 */
namespace BrameVel.Models
{
    public class UserLogin
    {
        public string Username { get; set; }
        public string Password { get; set; }
        
        public bool CheckForAD { get; set; }
    }
}
