// Stand-in for the platform's type converter between a type and text, made of the two conversions.
using System;
using System.ComponentModel;
using System.Globalization;

namespace JetBrains.Util.Reflection
{
  public class TypeConverterBase<T> : TypeConverter
  {
    private readonly Func<ITypeDescriptorContext, CultureInfo, T, string> myToString;
    private readonly Func<ITypeDescriptorContext, CultureInfo, string, T> myFromString;

    public TypeConverterBase(Func<ITypeDescriptorContext, CultureInfo, T, string> toString, Func<ITypeDescriptorContext, CultureInfo, string, T> fromString)
    {
      myToString = toString;
      myFromString = fromString;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
      value is string text ? myFromString(context, culture, text) : base.ConvertFrom(context, culture, value);

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) =>
      destinationType == typeof(string) && value is T typed ? myToString(context, culture, typed) : base.ConvertTo(context, culture, value, destinationType);
  }
}
