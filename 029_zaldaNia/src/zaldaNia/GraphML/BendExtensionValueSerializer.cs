using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Markup.Common;

namespace zaldaNia.GraphML
{
    /// <summary>
    /// Value serializer used for bend values.
    /// </summary>
    /// <seealso cref="BendExtension"/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class BendExtensionValueSerializer : IMarkupExtensionConverter
    {
        /// <summary>
        /// Determines whether the given <paramref name="value"/> is serializable.
        /// </summary>
        /// <param name="context">The write context.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the given <paramref name="value"/> is serializable; <c>false</c> otherwise.</returns>
        public bool CanSerialize(IWriteContext context, object value)
        {
            return value is IBend || value is BendMarkupAware;
        }

        /// <summary>
        /// Gets a markup extension instance for <paramref name="value"/>.
        /// </summary>
        /// <param name="context">The write context.</param>
        /// <param name="value">The value.</param>
        /// <returns><paramref name="value"/> converted into its markup extension equivalent.</returns>
        public MarkupExtension GetMarkupExtension(IWriteContext context, object value)
        {
            // create a new bend extension
            BendExtension result = new BendExtension();

            IPoint location;
            object tag;

            // IBend is checked first; any other value is assumed to be a BendMarkupAware, as
            // CanSerialize requires.
            if (value is IBend)
            {
                location = ((IBend)value).Location;
                tag = ((IBend)value).Tag;
            }
            else
            {
                BendMarkupAware bend = (BendMarkupAware)value;
                location = bend.Location;
                tag = bend.Tag;
            }

            result.Location = new PointD(location);
            // Tags are dropped only when the IgnoreTags flags include the Bend bit.
            if ((context.GetContext<GraphItemTypes>(SerializationProperties.IgnoreTags) & GraphItemTypes.Bend) ==
                GraphItemTypes.Bend)
            {
                // tags of bends are not written
            }
            else if (tag != SpecialValue.Unset && tag != null)
            {
                // ExplicitNull is written as a real null, so the marker object itself is never
                // stored.
                result.Tag = tag == SpecialValue.ExplicitNull ? null : tag;
            }

            return result;
        }
    }
}
