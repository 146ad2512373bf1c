/*
 * Describes a feature icon: its name, image URL, tooltip and material icon name.
 */
namespace BrameVel.Models
{

    public class FeatureIcon
    {
        public string FeatureIconName { get; set; }

        public string ImageFileUrl { get; set; }

        public string ToolTip { get; set; }

        public string ResourceFeatureMaterialIconName { get; set; }


    }
}
