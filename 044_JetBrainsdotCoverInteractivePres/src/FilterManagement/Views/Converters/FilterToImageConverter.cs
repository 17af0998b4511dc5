/*
 * Picks the id of a themed icon for a filter presenter so a WPF binding can show it. Filters that
 * include or exclude by name get the icon for the narrowest mask that is not the wildcard: method,
 * then class, otherwise assembly. Attribute filters get the attribute icon. The conversion works
 * in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.Resources;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Views.Converters
{
  public class FilterToImageConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var filterPresenter = value as IFilterPresenter;

      if (filterPresenter == null)
        return null;

      switch (filterPresenter.Kind)
      {
        case FilterKind.Include:
        case FilterKind.Exclude:
          
          // The function mask is checked before the class mask, so a filter that sets both shows
          // the method icon.
          if (filterPresenter.FunctionMask != filterPresenter.WildcardMask)
            return FiltersEditorPrivateThemedIcons.FilterMethod.Id;

          if (filterPresenter.ClassMask != filterPresenter.WildcardMask)
            return FiltersEditorPrivateThemedIcons.FilterClass.Id;

          return FiltersEditorPrivateThemedIcons.FilterAssembly.Id;

        case FilterKind.ExcludeByAttribute:
          return FiltersEditorPrivateThemedIcons.FilterAttribute.Id;
      }

      return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Binding back from an icon to a filter is not supported and throws.
      throw new NotSupportedException();
    }
  }
}
