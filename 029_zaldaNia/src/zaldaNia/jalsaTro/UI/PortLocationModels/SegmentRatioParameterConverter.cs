using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.Markup;

namespace zaldaNia.jalsaTro.UI.PortLocationModels
{
  /// <summary>
  /// Writes a parameter of the <see cref="SegmentRatioPortLocationModel"/> to markup as the
  /// <see cref="SegmentRatioParameterExtension"/> that reads it back: its model, segment index and ratio.
  /// </summary>
  internal sealed class SegmentRatioParameterConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(MarkupExtension) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      var parameter = value as SegmentRatioPortLocationModel.SegmentRatioPortParameter;
      if (parameter != null && destinationType == typeof(MarkupExtension))
      {
        var extension = new SegmentRatioParameterExtension();
        extension.Model = parameter.Model;
        extension.Index = parameter.SegmentIndex;
        extension.Ratio = parameter.SegmentRatio;
        return extension;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
