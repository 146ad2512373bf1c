/*
 * Link records between a role, a user group and a property, with the functionalities assigned to
 * that user group, plus a small input shape carrying a role id.
 */
using System.Collections.Generic;

namespace BrameVel.Models
{
   public class RoleUserGroup
    {
        public string UserGroupId { get; set; }
        public string PropertyId { get; set; }
        public string RoleId { get; set; }

        public List<FunctionalityUserGroup> FunctionalityUserGroupList { get; set; }


    }

    public class FunctionalityUserGroup
    {
        public string FunctionalityUserGroupId { get; set; }
        public string FunctionalityId { get; set; }
        public string UserGroupId { get; set; }
    }

    public class RoleUserGroupInput
    {
        public string RoleId { get; set; }

        public string MyProperty { get; set; }
    }
}
