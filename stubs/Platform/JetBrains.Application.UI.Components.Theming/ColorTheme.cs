// Stand-in for the platform's color theme of the application's windows.

namespace JetBrains.Application.UI.Components.Theming
{
  public class ColorTheme
  {
  }
}
