namespace zxGs
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using zaldaNia.Geometry;

    /// <summary>
    /// Base class for type converters that convert values of type <typeparamref name="T"/> from and to strings.
    /// </summary>
    internal abstract class BaseTypeConverter<T> : TypeConverter
    {
        /// <summary>
        /// Converts the given value to a string using the given culture.
        /// </summary>
        protected abstract string ConvertTo(CultureInfo culture, T value);

        /// <summary>
        /// Converts the given string to a value using the given culture.
        /// </summary>
        protected abstract T ConvertFrom(CultureInfo culture, string value);

        /// <summary>
        /// Returns whether the converter can convert from the given type.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted as input, so markup text is the sole source.
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        /// <summary>
        /// Converts the given string to a value; throws if the given object is no string.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null value, or any value that is not a string, falls through to the standard
            // conversion exception.
            var valueStr = value as string;
            if (valueStr != null)
            {
                return ConvertFrom(culture, valueStr);
            }

            throw GetConvertFromException(value);
        }

        /// <summary>
        /// Converts the given value to a string using the given culture.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The value must already be a T, and the target must be string. Any other combination
            // throws.
            if (value is T)
            {
                T val = (T)value;
                if (destinationType == typeof(string))
                {
                    return ConvertTo(culture, val);
                }
            }

            throw GetConvertToException(value, destinationType);
        }
    }

    /// <summary>
    /// Converts <see cref="SizeD"/> values from and to strings.
    /// </summary>
    internal sealed class ExtensionSizeTypeConverter : BaseTypeConverter<SizeD>
    {
        protected override SizeD ConvertFrom(CultureInfo culture, string value)
        {
            // The serializer context is passed as null, so the conversion cannot depend on any
            // markup context.
            return _Converter.DeserializeCore(value, culture, null);
        }

        protected override string ConvertTo(CultureInfo culture, SizeD value)
        {
            return _Converter.SerializeCore(value, culture, null);
        }

        /// <summary>
        /// One shared serializer instance serves all converter instances.
        /// </summary>
        private static readonly SizeDExtensionTypeConverter _Converter = new SizeDExtensionTypeConverter();
    }

    /// <summary>
    /// Converts <see cref="PointD"/> values from and to strings.
    /// </summary>
    internal sealed class PointTypeConverter : BaseTypeConverter<PointD>
    {
        protected override PointD ConvertFrom(CultureInfo culture, string value)
        {
            // Parsing and writing are both delegated to the shared serializer, so text written
            // here reads back through the same rules.
            return _Converter.DeserializeCore(value, culture, null);
        }

        protected override string ConvertTo(CultureInfo culture, PointD value)
        {
            return _Converter.SerializeCore(value, culture, null);
        }

        private static readonly PointDExtensionTypeConverter _Converter = new PointDExtensionTypeConverter();
    }

    /// <summary>
    /// Converts <see cref="RectD"/> values from and to strings.
    /// </summary>
    internal sealed class ExtensionRectangleTypeConverter : BaseTypeConverter<RectD>
    {
        protected override RectD ConvertFrom(CultureInfo culture, string value)
        {
            // Parsing and writing are both delegated to the shared serializer, so the rectangle
            // text format has a single definition.
            return _Converter.DeserializeCore(value, culture, null);
        }

        protected override string ConvertTo(CultureInfo culture, RectD value)
        {
            return _Converter.SerializeCore(value, culture, null);
        }

        private static readonly RectDExtensionTypeConverter _Converter = new RectDExtensionTypeConverter();
    }

    /// <summary>
    /// Converts <see cref="InsetsD"/> values from and to strings.
    /// </summary>
    internal sealed class ExtensionInsetsTypeConverter : BaseTypeConverter<InsetsD>
    {
        protected override InsetsD ConvertFrom(CultureInfo culture, string value)
        {
            // The Empty keyword and the one-value or four-value forms come from
            // InsetsDExtensionTypeConverter.
            return _Converter.DeserializeCore(value, culture, null);
        }

        protected override string ConvertTo(CultureInfo culture, InsetsD value)
        {
            return _Converter.SerializeCore(value, culture, null);
        }

        private static readonly InsetsDExtensionTypeConverter _Converter = new InsetsDExtensionTypeConverter();
    }
}
