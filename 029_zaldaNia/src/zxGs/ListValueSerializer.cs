using System.Collections.Generic;
using System.Globalization;
using System.Windows.Markup;

namespace zxGs
{
    /// <summary>
    /// Serializes <see cref="List{T}"/> instances.
    /// </summary>
    /// <typeparam name="TContained">The type parameter for the <see cref="List{T}"/> instance serialized with this instance.
    /// </typeparam>
    internal class ListValueSerializer<TContained> : CollectionValueSerializerV2<List<TContained>, TContained> {
        /// <summary>
        /// The parsed items are appended in the order ParseInternal yields them. Empty text gives
        /// an empty list only if ParseInternal yields nothing for it.
        /// </summary>
        protected internal override List<TContained> CreateInstance(string s, CultureInfo c, IValueSerializerContext x)
        {
           var l = new List<TContained>();
            l.AddRange(ParseInternal(s, c, x));
            return l;
        }

    }
} /* End of File */
