using System;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Markup.Common;

namespace zaldaNia.GraphML
{
    /// <summary>
    /// Generic value serializer used for <see cref="ILabel"/>-related values that are not <c>null</c>.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class LabelExtensionValueSerializer : IMarkupExtensionConverter
    {
        /// <summary>
        /// Determines whether the given <paramref name="value"/> is serializable.
        /// </summary>
        /// <param name="context">The write context.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the given <paramref name="value"/> is serializable; <c>false</c> otherwise.</returns>
        public bool CanSerialize(IWriteContext context, object value)
        {
            return value is ILabel || value is LabelMarkupAware;
        }

        /// <summary>
        /// Gets a markup extension instance for <paramref name="value"/>.
        /// </summary>
        /// <param name="context">The write context.</param>
        /// <param name="value">The value.</param>
        /// <returns><paramref name="value"/> converted into its markup extension equivalent.</returns>
        public MarkupExtension GetMarkupExtension(IWriteContext context, object value)
        {
            LabelExtension result = new LabelExtension();
            ILabel label = value as ILabel;
            LabelMarkupAware labelMarkupAware = value as LabelMarkupAware;
            // effectiveLabel is used only to check the ignore flags for the item type; the values
            // are read from label or labelMarkupAware.
            ILabel effectiveLabel = label ?? (labelMarkupAware != null ? labelMarkupAware.AsLabel() : null);

            bool ignoreStyle = GraphItemTypesHelper.Includes(
                context.GetContext<GraphItemTypes>(SerializationProperties.IgnoreStyles), effectiveLabel);
            bool ignoreTag = GraphItemTypesHelper.Includes(
                context.GetContext<GraphItemTypes>(SerializationProperties.IgnoreTags), effectiveLabel);
            bool ignoreLayoutParameter = GraphItemTypesHelper.Includes(
                context.GetContext<GraphItemTypes>(SerializationProperties.IgnoreLabelModelParameters), effectiveLabel);

            if (!ignoreStyle)
            {
                // Reading from labelMarkupAware assumes that value was one of the two types
                // accepted by CanSerialize.
                result.Style = label != null ? label.Style : labelMarkupAware.Style;
            }
            if (!ignoreLayoutParameter)
            {
                result.LayoutParameter = label != null
                    ? label.LayoutParameter
                    : labelMarkupAware.LayoutParameter;
            }
            // the text is always stored
            result.Text = label != null ? label.Text : labelMarkupAware.Text;
            if (!ignoreTag)
            {
                result.Tag = label != null ? label.Tag : labelMarkupAware.Tag;
            }

            SizeD size = label != null
                ? label.PreferredSize
                : labelMarkupAware.GetPreferredSize();
            // With no predicate set, the preferred size is always written. When the predicate
            // rejects the label, SizeD.Empty is written instead.
            Predicate<ILabel> prefSizeFunc = context.GetContext<Predicate<ILabel>>(SerializationProperties.WritePreferredSizePredicate);
            if (prefSizeFunc == null || prefSizeFunc(label ?? labelMarkupAware.AsLabel()))
            {
                result.PreferredSize = new SizeD(size.Width, size.Height);
            }
            else
            {
                result.PreferredSize = SizeD.Empty;
            }

            return result;
        }
    }
}
