// Stand-in for the host program's collection helper.
using System.Collections.Generic;

namespace ModelMakerEngine
{
    public static class CollectionExtensions
    {
        public static bool IsPopulated<T>(this ICollection<T> items)
        {
            return items != null && items.Count > 0;
        }
    }
}
