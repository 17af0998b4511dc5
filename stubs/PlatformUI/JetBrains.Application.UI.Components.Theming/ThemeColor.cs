// Stand-in for the platform's named colours of the color theme.
namespace JetBrains.Application.UI.Components.Theming
{
  public sealed class ThemeColor
  {
    public static readonly ThemeColor ToolWindowBackground = new ThemeColor("ToolWindowBackground", System.Drawing.SystemColors.Window);

    public ThemeColor(string name, System.Drawing.Color lightColor)
    {
      Name = name;
      LightColor = lightColor;
    }

    public string Name { get; }

    /// <summary>The colour in the light theme, the only theme here.</summary>
    public System.Drawing.Color LightColor { get; }
  }
}
