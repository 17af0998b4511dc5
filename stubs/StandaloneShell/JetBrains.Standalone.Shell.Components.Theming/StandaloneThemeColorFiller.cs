// Stand-in for the standalone shell's contributor of a product's colours to the shell's color theme, which the theme
// manager asks when it builds the theme.
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.Standalone.Shell.Components.Theming
{
  public abstract class StandaloneThemeColorFiller : IThemeColorFiller
  {
    public abstract void FillColorTheme(ColorTheme theme);
  }
}
