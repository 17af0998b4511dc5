// Stand-in for the platform's color theme of the application's windows.

namespace JetBrains.Application.UI.Components.Theming
{
  public class ColorTheme
  {
    /// <summary>The theme's colours by their names.</summary>
    public System.Collections.Generic.Dictionary<string, System.Drawing.Color> Colors { get; } = new System.Collections.Generic.Dictionary<string, System.Drawing.Color>();

    /// <summary>Puts a brush of each of the theme's colours in the resources, under the colour's name.</summary>
    public void PopulateResourceDictionary(System.Windows.ResourceDictionary resources)
    {
      foreach (var pair in Colors)
        resources[pair.Key] = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(pair.Value.A, pair.Value.R, pair.Value.G, pair.Value.B));
    }
  }
}
