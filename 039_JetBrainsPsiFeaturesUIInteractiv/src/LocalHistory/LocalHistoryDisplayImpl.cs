/*
 * Supplies the local history view with brushes and code-font values taken from the current color
 * theme and the default code font, and rebuilds them whenever either one changes. The constructor
 * subscribes Update to the theme and font change signals for the component's lifetime, then calls
 * it once. Each Update replaces every brush and font value, then fires ReloadContents so that
 * views can read the new set again.
 */
using System.Windows;
using System.Windows.Media;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.Threading;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [SolutionComponent]
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  internal class LocalHistoryDisplayImpl : LocalHistoryDisplay, JetBrains.Application.Components.IHideImplementation<LocalHistoryDisplay>
  {
    public LocalHistoryDisplayImpl(Lifetime lifetime, ISolution solution, ISettingsStore store, ThemeManager themeManager, FontsManager fontsManager)
      : base(lifetime, solution, store, themeManager, fontsManager)
    {
      themeManager.ColorThemeChanged.Advise(myLifetime, args => Update());
      fontsManager.DefaultCodeFont.Change.Advise(myLifetime, e => Update());
      // Fills every value now instead of leaving them unset until the first theme or font change
      // arrives.
      Update();
    }

    protected void Update()
    {
      // Does nothing once the component's lifetime has ended, so a late notification neither
      // rebuilds brushes nor fires ReloadContents on a terminated lifetime.
      if (myLifetime.IsTerminated)
        return;

      var currentTheme = myThemeManager.GetCurrentColorTheme();
      WindowBackgroundBrush = new SolidColorBrush(currentTheme.GetWPFColor(ThemeColor.ToolWindowBackground));
      TextBrush = new SolidColorBrush(currentTheme.GetWPFColor(ThemeColor.WindowText));
      // The border stays transparent in every theme.
      BorderBrush = new SolidColorBrush(Colors.Transparent);
      PreviewBackgroundBrush = new SolidColorBrush(currentTheme.GetWPFColor(ThemeColor.TextBoxBackground));
      SearchHighlightForegroundBrush = new SolidColorBrush(currentTheme.GetWPFColor(ThemeColor.SearchHighlightForeground));
      SearchHighlightBackgroundBrush = new SolidColorBrush(currentTheme.GetWPFColor(ThemeColor.SearchHighlightBackground));
      ControlBrush = new SolidColorBrush(currentTheme.GetWPFColor(ThemeColor.Control));
      // The diff backgrounds do not come from theme colors: dark themes get saturated Red and
      // Green, and light themes get the paler MistyRose and DarkSeaGreen.
      if (myThemeManager.IsDarkTheme(myLifetime).Value)
      {
        RemovedBackgroundBrush = new SolidColorBrush(Colors.Red);
        AddedBackgroundBrush = new SolidColorBrush(Colors.Green);
      }
      else
      {
        RemovedBackgroundBrush = new SolidColorBrush(Colors.MistyRose);
        AddedBackgroundBrush = new SolidColorBrush(Colors.DarkSeaGreen);
      }
      // Takes one snapshot of the font, then copies its AvalonFont family, size, style and weight
      // out as separate values.
      DefaultCodeFont = myFontsManager.DefaultCodeFont.Value;
      DefaultCodeFontFamily = DefaultCodeFont.AvalonFont.FontFamily;
      DefaultCodeFontSize = DefaultCodeFont.AvalonFont.Size;
      DefaultCodeFontStyle = DefaultCodeFont.AvalonFont.Style;
      DefaultCodeFontWeight = DefaultCodeFont.AvalonFont.Weight;
      // Fired last, after every value has been assigned, and queued on the current dispatcher
      // instead of run inline, so listeners read a complete set.
      ReloadContents.BeginFire(myLifetime, JetDispatcher.CurrentDispatcher);
    }
  }
}
