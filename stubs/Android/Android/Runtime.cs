// Stands in for Mono.Android's runtime helpers (Android.Runtime).
namespace Android.Runtime
{
    /// <summary>
    /// A Java object or interface seen from .NET.
    /// </summary>
    public interface IJavaObject
    {
    }

    public static class Extensions
    {
        /// <summary>
        /// Views a Java object as one of its Java interfaces.
        /// </summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            return (TResult)instance;
        }
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Brings library resource ids in line with the app's; the app here has no library resources.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
