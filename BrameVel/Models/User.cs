/*
 * Describes a signed-in or default user: identity, role, primary property, authentication result
 * and message, and booking, cancel and admin rights.
 */
namespace BrameVel.Models
{
    public class User
    {
        public string RoleId { get; set; }

        public string DisplayName { get; set; }


        public string EmailAddress { get; set; }

        public string AppUserId { get; set; }

        public bool IsAuthenticated { get; set; }


        public string Message { get; set; }


        public string PrimaryPropertyId { get; set; }


        public bool CanBook { get; set; }


        public bool CanCancel { get; set; }

        public bool IsAdmin { get; set; }


        /// <summary>
        /// Alias of EmailAddress that reads and writes the same stored value.
        /// </summary>
        public string PrimaryEmailAddress { get { return EmailAddress; } set { EmailAddress = value; } }

        public bool IsDefaultUser { get; set; }


    }
}
