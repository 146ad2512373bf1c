/*
 * Holds a resource id with its list of add-on categories, each category an id and a name.
 */
using System.Collections.Generic;

namespace BrameVel.Models
{

    public class Addon
    {
        public string ResourceId { get; set; }

        public List<AddOnCategory> AddOnCategories { get; set; }
    }

    public class AddOnCategory
    {
        public string AddOnCategoryId { get; set; }

        public string AddOnCategoryName { get; set; }

    }
}
