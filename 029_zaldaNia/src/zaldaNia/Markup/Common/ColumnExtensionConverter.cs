/*
 * Builds a ColumnExtension from a column for markup writing. It copies the column's insets, size,
 * minimum size and child columns, plus its style, tag and labels unless the write context disables
 * them for columns. StripeExtensionConverterBase.ConvertTo calls CanConvert first and then
 * CreateMarkupExtension with the same IWriteContext.
 */
using System;
using System.Windows.Markup;
using zaldaNia.Core;
using zaldaNia.Graph;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// Converts an <see cref="IColumn"/> into a <see cref="ColumnExtension"/>.
    /// </summary>
    internal class ColumnExtensionConverter : StripeExtensionConverterBase
    {
        public override bool CanConvert(IWriteContext context, object value)
        {
            return value is IColumn;
        }

        public override MarkupExtension CreateMarkupExtension(IWriteContext context, object value)
        {
            IColumn column = value as IColumn;
            if (column != null)
            {
                // Each flag is true only when the serialization property's StripeTypes value has
                // the Column bit set; if that bit is clear, the item is written.
                bool ignoreTag = (context.GetSerializationProperty<StripeTypes>(SerializationProperties.DisableStripeUserTags) & StripeTypes.Column) == StripeTypes.Column;
                bool ignoreStyle = (context.GetSerializationProperty<StripeTypes>(SerializationProperties.DisableStripeStyles) & StripeTypes.Column) == StripeTypes.Column;
                bool ignoreLabels = (context.GetSerializationProperty<StripeTypes>(SerializationProperties.DisableStripeLabels) & StripeTypes.Column) == StripeTypes.Column;

                ColumnExtension extension = new ColumnExtension
                {
                    Style = ignoreStyle ? null : column.Style,
                    Insets = column.Insets,
                    Size = column.Size,
                    MinimumSize = column.MinimumSize,
                    Tag = ignoreTag ? null : column.Tag
                };

                if (!ignoreLabels)
                {
                    foreach (ILabel label in column.Labels)
                    {
                        extension.Labels.Add(label);
                    }
                }

                // Child columns are added regardless of the three flags.
                foreach (IColumn child in column.ChildColumns)
                {
                    extension.Columns.Add(child);
                }
                return extension;
            }
            // Non-column values end here; ConvertTo does not reach this line because CanConvert
            // rejects them first.
            throw new ArgumentException();
        }
    }
}
