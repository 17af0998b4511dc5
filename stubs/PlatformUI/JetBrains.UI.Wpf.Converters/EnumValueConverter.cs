// Stand-in for the platform's WPF converter of an enum's values to the text shown for them (the value's description,
// else its name) and back.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace JetBrains.UI.Wpf.Converters
{
  public class EnumValueConverter : IValueConverter
  {
    private readonly Type myEnumType;

    public EnumValueConverter(Type enumType)
    {
      myEnumType = enumType;
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var name = Enum.GetName(myEnumType, value);
      var description = (DescriptionAttribute) Attribute.GetCustomAttribute(myEnumType.GetField(name), typeof(DescriptionAttribute));
      return description?.Description ?? name;
    }

    /// <summary>The value whose text this is; throws for a text that no value has.</summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
      Enum.GetValues(myEnumType).Cast<object>().First(enumValue => Equals(Convert(enumValue, typeof(string), parameter, culture), value));
  }
}
