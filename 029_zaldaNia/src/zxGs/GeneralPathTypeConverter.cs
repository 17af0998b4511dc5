using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;
using zaldaNia.Markup.Common;

namespace zxGs
{
	/// <summary>
	/// Converts <see cref="GeneralPath" /> objects to and from other data types.
	/// </summary>
	class GeneralPathTypeConverter : TypeConverter
	{
		/// <summary>
		/// Returns a value indicating whether this converter can convert an object to the given type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="destinationType">The <see cref="Type" /> that represents the type you want to convert to.</param>
		/// <returns><see langword="true" /> if this converter can perform the conversion; otherwise <see langword="false" />.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType)
		{
			// Conversion to MarkupExtension is added here, and every other destination type is
			// left to the base TypeConverter. If this check is removed, XAML writing will not ask
			// ConvertTo for the markup form of a path.
			return destinationType == typeof(MarkupExtension) || base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given value object to the specified type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo" /> to use as the current culture.</param>
		/// <param name="value">The <see cref="Object" /> to convert.</param>
		/// <param name="destinationType">The <see cref="Type" /> to convert the <paramref name="value"/> to.</param>
		/// <returns>An <see cref="Object" /> that represents the converted value.</returns>
		public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type? destinationType)
		{
			// Only the MarkupExtension target is handled here. Every other requested type falls
			// through to the base conversion below.
			if (destinationType == typeof(MarkupExtension))
			{
				// The "as" cast means a value that is null or not a GeneralPath is still passed
				// on, but as null, and no exception is raised at this point. Any handling of a
				// null path is then up to GeneralPathExtension.
				return new GeneralPathExtension(value as GeneralPath);
			}
			// Base handling covers the default conversions. For a destination it does not support,
			// the base TypeConverter throws NotSupportedException.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
