using System;

namespace BrameVel.Utilities
{
    /// <summary>
    /// Marks a property whose text comes from the Language resources.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LocalizedAttribute : Attribute
    {
    }
}
