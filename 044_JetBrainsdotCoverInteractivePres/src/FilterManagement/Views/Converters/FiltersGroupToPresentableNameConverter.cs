/*
 * Turns a filter group presenter into the heading text a WPF binding shows for the group.
 * GroupingProperty decides how GroupingPropertyValue is read: as a FilterKind when grouping by
 * kind, or as a FilterScope when grouping by scope. Input that is not a group presenter gives
 * null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Views.Converters
{
  public class FiltersGroupToPresentableNameConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var groupPresenter = value as IFiltersGroupPresenterBase;

      if (groupPresenter == null)
        return null;

      switch (groupPresenter.GroupingProperty)
      {
        case FiltersGroupingProperty.Kind:
          // The boxed value is unboxed straight to the enum, so when grouping by kind it must hold
          // a FilterKind or its underlying integer type.
          switch ((FilterKind) groupPresenter.GroupingPropertyValue)
          {
            case FilterKind.Include:
              return "Include by name";

            case FilterKind.Exclude:
              return "Exclude by name";

            case FilterKind.ExcludeByAttribute:
              return "Exclude by attribute";
          }
          break;

        case FiltersGroupingProperty.Scope:
          switch ((FilterScope) groupPresenter.GroupingPropertyValue)
          {
            case FilterScope.Global:
              return "All solutions";

            case FilterScope.Solution:
              return "Current solution";
          }
          break;
      }

      // Unknown kinds, scopes or grouping properties give an empty string rather than null, so the
      // binding still receives text.
      return "";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
