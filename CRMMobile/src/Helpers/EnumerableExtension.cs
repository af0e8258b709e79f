using System.Collections.Generic;
using System.Linq;

namespace CRMMobile
{
    public static class EnumerableExtension
    {
        /// <summary>
        /// The item at index, or the default value when the sequence is shorter.
        /// </summary>
        public static T GetItem<T>(this IEnumerable<T> source, int index)
        {
            return source.ElementAtOrDefault(index);
        }
    }
}
