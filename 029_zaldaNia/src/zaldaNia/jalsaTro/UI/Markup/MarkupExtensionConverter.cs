using System;
using System.Windows.Markup;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// Implements a type converter for <see cref="IMarkupProvider"/> values, enabling the XAML processor to write them via
  /// markup extensions.
  /// </summary>
  /// <remarks>
  /// This class is not intended for end user usage.
  /// </remarks>
  public sealed class MarkupExtensionConverter : System.ComponentModel.TypeConverter
  {
    /// <summary>
    /// Determines whether a value can
    /// be converted to a <see cref="MarkupExtension" />.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> if the type converter can convert which it is supported to convert to the <paramref name="destinationType"/>; otherwise, <see langword="false"/>.
    /// </returns>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.
    ///                 </param><param name="destinationType">A <see cref="T:System.Type"/> that represents the type you want to convert to.
    ///                 </param>
    public override bool CanConvertTo(
      System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(MarkupExtension))
        return true;
      return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Converts an object to another type, using a specified context and culture information.
    /// </summary>
    /// <returns>
    /// An object that represents the converted <paramref name="value"/>.
    /// </returns>
    /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.
    ///                 </param><param name="culture">An <see cref="T:System.Globalization.CultureInfo"/> that specifies the culture to use for the conversion.
    ///                 </param><param name="value">The object to convert.
    ///                 </param><param name="destinationType">The type to convert the <paramref name="value"/> to.
    ///                 </param>
    public override object ConvertTo(
      System.ComponentModel.ITypeDescriptorContext context,
      System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(MarkupExtension))
      {
        // Assumes every converted value implements IMarkupProvider; otherwise the cast throws.
        return ((IMarkupProvider)value).ProvideExtension(context);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
