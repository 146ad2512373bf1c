/*
 * Carries one setting record: a value with its default, tied to a property and space type by id,
 * plus a type, control id, version and modification time.
 */
using System;

namespace BrameVel.Models
{
  public  class AppSettings
    {

        public string SettingId { get; set; }

        public string SpaceTypeId { get; set; }

        public string PropertyId { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }

        public string DefaultValue { get; set; }

        public bool IsPropertySetting { get; set; }

        public int SettingType { get; set; }

        /// <summary>
        /// Control id for Dynamic control
        /// </summary>
        public string ControlId { get; set; }

        public int Version { get; set; }

        public DateTime ModifiedOn { get; set; }

        public bool IsNew { get; set; }
    }
}
