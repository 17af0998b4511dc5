// Stand-in for the platform's color theme of the application's windows.

namespace JetBrains.Application.UI.Components.Theming
{
  public class ColorTheme
  {
    /// <summary>The theme's colours by their names.</summary>
    public System.Collections.Generic.Dictionary<string, System.Drawing.Color> Colors { get; } = new System.Collections.Generic.Dictionary<string, System.Drawing.Color>();
  }
}
