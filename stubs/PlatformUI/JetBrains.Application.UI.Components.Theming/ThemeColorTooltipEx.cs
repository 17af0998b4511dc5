// Stand-in for the theme's colours of tooltips: their border and background, as the light theme has them.
namespace JetBrains.Application.UI.Components.Theming
{
  public static class ThemeColorTooltipEx
  {
    private static readonly ThemeColor ourBorder = new ThemeColor("TooltipBorder", System.Drawing.SystemColors.WindowFrame);
    private static readonly ThemeColor ourBackground = new ThemeColor("TooltipBackground", System.Drawing.SystemColors.Info);

    extension(ThemeColor)
    {
      public static ThemeColor TooltipBorder => ourBorder;

      public static ThemeColor TooltipBackground => ourBackground;
    }
  }
}
