/*
 * Adapts TypeConverter to stripe-to-markup conversion, which only goes to MarkupExtension and
 * never from another type. ConvertTo hands the value to the subclass's CanConvert and
 * CreateMarkupExtension, using an IWriteContext taken from the descriptor context's services.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;
using zaldaNia.Core;

namespace zaldaNia.Markup.Common
{
    /// <summary>
    /// Base class for type converters that turn stripes into markup extensions.
    /// </summary>
    internal abstract class StripeExtensionConverterBase : TypeConverter, IMarkupExtensionConverter
    {
        public abstract bool CanConvert(IWriteContext context, object value);

        public abstract MarkupExtension CreateMarkupExtension(IWriteContext context, object value);

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // The type is compared by equality, so a type derived from MarkupExtension is reported
            // as unsupported.
            return destinationType == typeof(MarkupExtension);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return null;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            // A null context, a missing IWriteContext service, a null value or a value the
            // subclass refuses each yields null rather than an exception.
            if (context == null) return null;
            var provider = context.GetService(typeof(IWriteContext)) as IWriteContext;

            if (provider == null) return null;

            var stripe = value;

            if (stripe == null) return null;

            if (CanConvert(provider, stripe)) return CreateMarkupExtension(provider, stripe);

            return null;
        }
    }
}
