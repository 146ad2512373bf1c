#pragma warning disable 1591

namespace BrameVel.Droid {
	
	
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
