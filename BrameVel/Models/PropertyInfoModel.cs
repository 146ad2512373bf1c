/*
 * A property's id, name and GMT time zone text.
 */
namespace BrameVel.Models
{
    public class PropertyInfoModel
    {
        public string PropertyId { get; set; }

        public string Name { get; set; }

        public string TimeZoneGMT { get; set; }
    }
}
