/*
 * Declares an attribute that can be applied to any code element and carries two settable boolean
 * flags, AllMembers and Conditional.
 */
using System;

namespace BrameVel.Droid.LEDIntegration
{
    [global::System.AttributeUsage (global::System.AttributeTargets.All)]
    class PreserveAttribute : global::System.Attribute {
    	
    	public bool AllMembers { get; set; }
    	public bool Conditional { get; set; }
    }
}
