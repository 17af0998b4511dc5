/*
 * One-way WPF value converters that turn a type element into display values for diagram bindings:
 * a default color, background and border colors, and an icon image. Each converter returns null
 * for any value that is not an ITypeElement. Each ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Features.Diagramming
{
  /// <summary>
  /// Returns the same fixed color string for every type element, whatever its kind.
  /// </summary>
  public class SourceDefaultValueConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      ITypeElement typeElement = value as ITypeElement;

      if (typeElement == null) return null;
      return "#000000";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
  /// <summary>
  /// Interfaces get one color string, and every other type element gets the other.
  /// </summary>
  public class TypeElementToBackgroundConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      ITypeElement typeElement = value as ITypeElement;

      if (typeElement == null) return null;
      if (typeElement is IInterface)
        return "#afbdc1";
      else
        return "#aec1ae";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }

  /// <summary>
  /// Uses the same interface-versus-other split as the background converter, with a separate pair
  /// of color strings.
  /// </summary>
  public class TypeElementToBorderConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      ITypeElement typeElement = value as ITypeElement;

      if (typeElement == null) return null;

      if (typeElement is IInterface)
        return "#606e73";
      else
        return "#85a385";

    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }

    public class TypeElementToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ITypeElement typeElement = value as ITypeElement;

            if (typeElement == null) return null;


            // The icon id comes from the element's own solution, but the image source comes from
            // the global Shell instance, so both must be available when the binding evaluates.
            var solution = typeElement.GetSolution();
      var iconId = solution.GetComponent<PsiIconManager>().GetImage(typeElement, KnownLanguage.ANY, true);
      var source = Shell.Instance.GetComponent<JetBrains.Application.Icons.IThemedIconManager>().GetRawApi().GetIconImageSource(iconId);
            return source;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
