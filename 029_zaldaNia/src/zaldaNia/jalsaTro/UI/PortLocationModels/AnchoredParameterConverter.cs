using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.Markup;

namespace zaldaNia.jalsaTro.UI.PortLocationModels
{
  /// <summary>
  /// Writes a parameter of the <see cref="AnchoredPortLocationModel"/> with a fixed anchor to markup as the
  /// <see cref="AnchoredParameterExtension"/> that reads it back.
  /// </summary>
  internal sealed class AnchoredParameterConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(MarkupExtension) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      var parameter = value as AnchoredPortLocationModel.AnchorParameter;
      if (parameter != null && destinationType == typeof(MarkupExtension))
      {
        return new AnchoredParameterExtension(parameter.Anchor);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
