// Stand-in for the platform's setting of a named colour in a color theme (the theme keeps it by the colour's name).
namespace JetBrains.Application.UI.Components.Theming
{
  public static class ColorThemeEx
  {
    public static void SetGDIColor(this ColorTheme theme, ThemeColor color, System.Drawing.Color value) => theme.Colors[color.Name] = value;
  }
}
