/*
 * Adapts a TypeConverter to YxLp using the context given at construction. B0yf asks whether the
 * converter can produce a MarkupExtension, and d0yd performs that conversion with the invariant
 * culture. The writeContext arguments are not used.
 */
namespace zxGs
{
    using System;
    using System.ComponentModel;
    using System.Windows.Markup;

    internal class TypeConverterMarkupExtensionProvider : YxLp
    {
        private readonly ITypeDescriptorContext context;
        private readonly TypeConverter converter;
        public TypeConverterMarkupExtensionProvider(ITypeDescriptorContext context, TypeConverter converter)
        {
            this.context = context;
            this.converter = converter;
        }

        public bool B0yf(exai writeContext, object value)
        {
            // Only the converter's declared ability is checked, so the value itself is not
            // examined.
            return converter.CanConvertTo(this.context, typeof(MarkupExtension));
        }

        public MarkupExtension d0yd(exai writeContext, object value)
        {
            MarkupExtension? extension = (MarkupExtension?) converter.ConvertTo(this.context, System.Globalization.CultureInfo.InvariantCulture, value, typeof(MarkupExtension));
            // A converter that returns null makes d0yd throw ArgumentException instead of
            // returning null.
            if (extension is null)
            {
                throw new ArgumentException("Can't convert value to a MarkupExtension", "value");
            }
            return extension;
        }
    }
}
