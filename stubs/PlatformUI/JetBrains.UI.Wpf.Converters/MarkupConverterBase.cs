// Stand-in for the platform's base of WPF value converters that XAML uses as markup extensions.
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace JetBrains.UI.Wpf.Converters
{
  public abstract class MarkupConverterBase : MarkupExtension, IValueConverter
  {
    public override object ProvideValue(IServiceProvider serviceProvider) => this;

    public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

    public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
  }
}
