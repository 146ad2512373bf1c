// Stands in for Java's collections helpers (Java.Util).
using System.Collections;

namespace Java.Util
{
    public interface IEnumeration : Android.Runtime.IJavaObject
    {
        bool HasMoreElements { get; }

        Lang.Object NextElement();
    }

    public class Collections : Lang.Object
    {
        /// <summary>
        /// The enumeration's remaining elements as a list.
        /// </summary>
        public static IList List(IEnumeration e)
        {
            var list = new ArrayList();
            while (e.HasMoreElements)
            {
                list.Add(e.NextElement());
            }
            return list;
        }
    }
}
