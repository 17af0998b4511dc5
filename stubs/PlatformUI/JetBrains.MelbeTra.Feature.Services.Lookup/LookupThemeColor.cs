// Stand-in for the completion engine's colours of a lookup window in the color theme.
namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public class LookupThemeColor : JetBrains.Application.UI.Components.Theming.ThemeColor
  {
    public static readonly LookupThemeColor LookupMatchedTextForeground = new LookupThemeColor("LookupMatchedTextForeground", System.Drawing.Color.Blue);

    public LookupThemeColor(string name, System.Drawing.Color lightColor) : base(name, lightColor)
    {
    }
  }
}
