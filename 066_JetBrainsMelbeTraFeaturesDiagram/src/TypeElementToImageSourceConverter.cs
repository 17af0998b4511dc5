namespace JetBrains.MelbeTra.Features.Diagramming
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using System.Windows.Media;
  using JetBrains.ProjectModel;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Resources.Shell;
  using JetBrains.UI.Icons;

  /// <summary>  Type element to image source converter. </summary> 
  public class TypeElementToImageSourceConverter : IValueConverter
  {
    /// <summary>Converts a value. </summary>
    /// <returns> A converted value.  If the method returns null, the valid null value is used.</returns>
    /// <param name="value"> The value produced by the binding source.</param>
    /// <param name="targetType"> The type of the binding target property.</param>
    /// <param name="parameter"> The converter parameter to use.</param>
    /// <param name="culture"> The culture to use in the converter.</param>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Anything that is not a type element, including null, yields null, which the binding treats
      // as no image.
      var typeElement = value as ITypeElement;
      if (typeElement == null)
      {
        return null;
      }

      var solution = typeElement.GetSolution();

      // The icon id comes from the element's own solution, for any language, while the image
      // itself comes from the shell-wide themed icon manager.
      IconId imageId = solution.GetComponent<PsiIconManager>().GetImage(typeElement, KnownLanguage.ANY, true);
      var iconApi = Shell.Instance.GetComponent<IThemedIconManager>().GetRawApi();
      return iconApi.GetIconImageSource(imageId);
    }

    /// <summary>Converts a value. </summary>
    /// <returns> A converted value.  If the method returns null, the valid null value is used.</returns>
    /// <param name="value"> The value produced by the binding source.</param>
    /// <param name="targetType"> The type of the binding target property.</param>
    /// <param name="parameter"> The converter parameter to use.</param>
    /// <param name="culture"> The culture to use in the converter.</param>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The converter is one-way only; a two-way binding throws here.
      throw new NotSupportedException();
    }
  }
}
