using System.Windows;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Controls.Utils
{
  /// <summary>
  /// https://github.com/dotnet/wpf/issues/6206
  ///
  /// On Windows 11, WPF sometimes starts in a light theme even when the OS is in dark mode. This class makes sure WPF uses the right theme.
  /// </summary>
  public class ForceSystemThemeHack
  {
    /// <summary>
    /// Builds a theme manager with an empty filler collection only to read the current color theme,
    /// then copies its colors into the element's own resources so they override inherited ones.
    /// </summary>
    public static void Apply(Lifetime lifetime, IThreading threading, FrameworkElement frameworkElement)
    {
      var themeManager = new ThemeManager(lifetime, threading, new ViewableCollection<IThemeColorFiller>(lifetime));
      var colorTheme = themeManager.GetCurrentColorTheme();
      colorTheme.PopulateResourceDictionary(frameworkElement.Resources);
    }
  }
}
