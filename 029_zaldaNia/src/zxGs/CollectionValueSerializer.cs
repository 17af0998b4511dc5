using System.Collections.Generic;
using System.Globalization;
using System.Windows.Markup;

namespace zxGs
{
    /// <summary>
    /// Serializes collections of any type that has a parameterless constructor.
    /// </summary>
    /// <typeparam name="TCollection">The type of the collection that can be handled by this
    /// <see cref="ValueSerializer"/>.</typeparam>
    /// <typeparam name="TContained">The type of items in the collection that can be handled by this
    /// <see cref="ValueSerializer"/>.</typeparam>
    internal class CollectionValueSerializer<TCollection, TContained> : CollectionValueSerializerV2<TCollection, TContained>
    where TCollection : ICollection<TContained>, new()
    {

        #region helper methods

        /// <summary>
        /// Parses the given text to a collection.
        /// </summary>
        /// <param name="s">The actual text to parse. Must not be <see langword="null"/>.</param>
        /// <param name="c">The culture used for parsing.</param>
        /// <param name="x">An optional <see cref="IValueSerializerContext" />.</param>
        /// <returns>A new collection instance holding the parsed items.</returns>
        protected internal override TCollection CreateInstance(string s, CultureInfo c, IValueSerializerContext x)
        {
            // A fresh instance is created on every call, so parsed results never share a
            // collection. Add is called once per item, so collections such as sets may drop
            // duplicates.
            var collection = new TCollection();
            foreach (var item in ParseInternal(s, c, x))
            {
                collection.Add(item);
            }
            return collection;
        }
        #endregion
    }
} /* End of File */
