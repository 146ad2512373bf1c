// Stands in for Xamarin.Forms' Android platform: the attribute that names a renderer for an element type.
using System;

namespace Xamarin.Forms
{
    /// <summary>
    /// Registers the renderer (second argument) for the element type (first argument).
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
