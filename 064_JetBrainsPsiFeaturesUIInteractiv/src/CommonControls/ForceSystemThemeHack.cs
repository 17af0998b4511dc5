/*
 * Copies the current color theme's resources into one element's resource dictionary. A
 * ThemeManager is built on the spot with an empty filler collection tied to the given lifetime.
 * Its current theme is read once and populated into the element's Resources.
 */
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.IDE.UI;
using JetBrains.MelbeTra.Resources.Shell;
using System.Windows;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class ForceSystemThemeHack
  {
    public static void Apply(Lifetime lifetime, IThreading threading, FrameworkElement frameworkElement)
    {
      var themeManager = new ThemeManager(lifetime, threading, new ViewableCollection<IThemeColorFiller>(lifetime));
      var systemColorTheme = themeManager.GetCurrentColorTheme();
      systemColorTheme.PopulateResourceDictionary(frameworkElement.Resources);
    }
  }
}
