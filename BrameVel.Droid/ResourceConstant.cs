using Android.Runtime;

namespace BrameVel.Droid {
	public partial class Resource {
		public partial class Styleable {
			 /// <summary>
			 /// Private constructor, so the class cannot be created from outside; it only groups
			 /// constants.
			 /// </summary>
			 Styleable() {}
		}
		/// <summary>
		/// Ids for the XML resources, each matching the aapt resource value noted above it.
		/// </summary>
		public class Xml {
			// aapt resource value: 0x7f110000
			public const int device_admin = 2131820544;
			
			// aapt resource value: 0x7f110001
			public const int file_paths = 2131820545;
			
			// aapt resource value: 0x7f110002
			public const int image_share_filepaths = 2131820546;
			
			// aapt resource value: 0x7f110003
			public const int standalone_badge = 2131820547;
			
			// aapt resource value: 0x7f110004
			public const int standalone_badge_gravity_bottom_end = 2131820548;
			
			// aapt resource value: 0x7f110005
			public const int standalone_badge_gravity_bottom_start = 2131820549;
			
			// aapt resource value: 0x7f110006
			public const int standalone_badge_gravity_top_start = 2131820550;
			
			// aapt resource value: 0x7f110007
			public const int standalone_badge_offset = 2131820551;
			
			// aapt resource value: 0x7f110008
			public const int xamarin_essentials_fileprovider_file_paths = 2131820552;
			
			/// <summary>
			/// Asks the Xamarin.Android runtime to update the resource id values when this type is
			/// first initialized.
			/// </summary>
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
			}

			Xml() {}
		}
	}
}
