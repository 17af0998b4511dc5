// Stand-in for the platform's named colours of a color theme (the theme keeps them by the colours' names): set, and read
// (a colour the theme doesn't set has its light colour); a blend of two of them.
namespace JetBrains.Application.UI.Components.Theming
{
  public static class ColorThemeEx
  {
    public static void SetGDIColor(this ColorTheme theme, ThemeColor color, System.Drawing.Color value) => theme.Colors[color.Name] = value;

    public static System.Drawing.Color GetGDIColor(this ColorTheme theme, ThemeColor color) =>
      theme.Colors.TryGetValue(color.Name, out var value) ? value : color.LightColor;

    /// <summary>The first colour blended into the second: the first's weight is the ratio, the second's the rest.</summary>
    public static System.Drawing.Color GetGDIColorBlended(this ColorTheme theme, ThemeColor first, ThemeColor second, double ratio)
    {
      System.Drawing.Color a = theme.GetGDIColor(first), b = theme.GetGDIColor(second);
      int Blend(int x, int y) => (int) System.Math.Round(x * ratio + y * (1 - ratio));
      return System.Drawing.Color.FromArgb(Blend(a.A, b.A), Blend(a.R, b.R), Blend(a.G, b.G), Blend(a.B, b.B));
    }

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
