/*
 * Turns a filter presenter into a short display label for a binding, choosing the wording from
 * which masks are the wildcard. ConvertBack is not supported.
 */
namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Views.Converters
{
  using System;
  using System.Globalization;
  using System.Windows.Data;

  using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;

  public class FilterToPresentableNameConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var filter = value as IFilterPresenter;
      if (filter == null)
        return null;

      switch (filter.Kind)
      {
        case FilterKind.Include:
        case FilterKind.Exclude:
          // When all three name masks are wildcards, the filter covers everything.
          if (filter.FunctionMask == filter.WildcardMask &&
              filter.ClassMask == filter.WildcardMask &&
              filter.AssemblyMask == filter.WildcardMask)
          {
            return "Everything";
          }

          // When only the assembly is narrowed, the label is, for example, "Assembly A".
          if (filter.FunctionMask == filter.WildcardMask &&
              filter.ClassMask == filter.WildcardMask &&
              filter.AssemblyMask != filter.WildcardMask)
          {
            return string.Format("Assembly {0}", filter.AssemblyMask);
          }

          // The assembly suffix is added only when the assembly is narrowed. For example, class
          // "Foo", method "*" and assembly "A" give "Class Foo from assembly A".
          var assemblyInfo = filter.AssemblyMask == filter.WildcardMask
                               ? ""
                               : string.Format(" from assembly {0}", filter.AssemblyMask);

          if (filter.FunctionMask == filter.WildcardMask &&
              filter.ClassMask != filter.WildcardMask)
          {
            return string.Format("Class {0}" + assemblyInfo, filter.ClassMask);
          }

          // Reached only when the method mask is not the wildcard, so class "*" with method "Bar"
          // gives "Method Bar".
          if (filter.ClassMask == filter.WildcardMask)
          {
            return string.Format("Method {0}" + assemblyInfo, filter.FunctionMask);
          }

          // Both class and method are narrowed, for example "Method Bar from class Foo".
          return string.Format("Method {0} from class {1}" + assemblyInfo, filter.FunctionMask, filter.ClassMask);

        case FilterKind.ExcludeByAttribute:
          // Attribute filters show the attribute mask itself, or "Any attribute" when it is the
          // wildcard.
          if (filter.AttributeClassMask != filter.WildcardMask)
            return filter.AttributeClassMask;

          return "Any attribute";
      }

      // A value that is not a filter presenter, or any other kind, gives null.
      return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
