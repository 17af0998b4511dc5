// Stand-in for the platform's named colours of a color theme (the theme keeps them by the colours' names): set, and read
// (a colour the theme doesn't set has its light colour).
namespace JetBrains.Application.UI.Components.Theming
{
  public static class ColorThemeEx
  {
    public static void SetGDIColor(this ColorTheme theme, ThemeColor color, System.Drawing.Color value) => theme.Colors[color.Name] = value;

    public static System.Drawing.Color GetGDIColor(this ColorTheme theme, ThemeColor color) =>
      theme.Colors.TryGetValue(color.Name, out var value) ? value : color.LightColor;

    /// <summary>Puts a brush of each colour that the theme sets into the resources, under its colour's brush key.</summary>
    public static void PopulateResourceDictionary(this ColorTheme theme, System.Windows.ResourceDictionary resources)
    {
      foreach (var color in theme.Colors)
        resources["ThemeColor.Brush." + color.Key] =
          new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(color.Value.A, color.Value.R, color.Value.G, color.Value.B));
    }

    public static JetBrains.Util.Media.JetRgbaColor GetColor(this ColorTheme theme, ThemeColor color)
    {
      var value = theme.GetGDIColor(color);
      return new JetBrains.Util.Media.JetRgbaColor(value.R, value.G, value.B, value.A);
    }

    public static System.Windows.Media.Color GetWPFColor(this ColorTheme theme, ThemeColor color)
    {
      var value = theme.GetGDIColor(color);
      return System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B);
    }
  }
}
