// Stands in for Java's base object (Java.Lang), as Mono.Android binds it.
namespace Java.Lang
{
    /// <summary>
    /// Base of every bound Java class.
    /// </summary>
    public class Object : Android.Runtime.IJavaObject
    {
    }
}
