/*
 * Reads and writes a typeface as comma-separated text. ConvertFrom splits the text and parses each
 * trailing part with WPF's matching font converter, using Normal for any part left off. ConvertTo
 * joins all four parts with ", ".
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Converts a <see cref="Typeface"/> to and from text, "family, style, weight, stretch" (the last three
  /// may be left off), for the label style's typeface when it is written to or read from markup.
  /// </summary>
  public class TypefaceConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text == null)
      {
        // Input that is not a string goes to the base converter, which throws
        // NotSupportedException.
        return base.ConvertFrom(context, culture, value);
      }
      // "Arial, Italic, Bold" gives three parts, so stretch falls back to Normal; parts after the
      // fourth are ignored.
      string[] parts = text.Split(',');
      // Parts are parsed as invariant strings, so the culture argument has no effect on reading.
      FontStyle style = parts.Length > 1 ? (FontStyle) new FontStyleConverter().ConvertFromInvariantString(parts[1].Trim()) : FontStyles.Normal;
      FontWeight weight = parts.Length > 2 ? (FontWeight) new FontWeightConverter().ConvertFromInvariantString(parts[2].Trim()) : FontWeights.Normal;
      FontStretch stretch = parts.Length > 3 ? (FontStretch) new FontStretchConverter().ConvertFromInvariantString(parts[3].Trim()) : FontStretches.Normal;
      return new Typeface(new FontFamily(parts[0].Trim()), style, weight, stretch);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      Typeface typeface = value as Typeface;
      if (destinationType == typeof(string) && typeface != null)
      {
        // An Arial typeface with all defaults gives "Arial, Normal, Normal, Normal".
        return string.Join(", ", typeface.FontFamily.Source, typeface.Style.ToString(), typeface.Weight.ToString(), typeface.Stretch.ToString());
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
