using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.Markup;

namespace zaldaNia.jalsaTro.UI.PortLocationModels
{
  /// <summary>
  /// Writes a parameter of the <see cref="NodeScaledPortLocationModel"/> to markup as the
  /// <see cref="NodeScaledParameterExtension"/> that reads it back: its scaled offset from the node's center.
  /// </summary>
  internal sealed class NodeScaledParameterConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(MarkupExtension) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      var parameter = value as NodeScaledPortLocationModel.ScaledParameter;
      if (parameter != null && destinationType == typeof(MarkupExtension))
      {
        return new NodeScaledParameterExtension(parameter.Offset);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
