// Stand-in for the platform's live colour of the theme as a colour of red, green, blue and opacity: it follows the
// theme's colour.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util.Media;

namespace JetBrains.Application.UI.Components.Theming
{
  public static class ThemingLiveColorEx
  {
    extension(ITheming theming)
    {
      public IProperty<JetRgbaColor> CreateLiveColor(ThemeColor color)
      {
        var source = theming.CreateLiveColor(Lifetime.Eternal, color);
        var result = new Property<JetRgbaColor>("LiveColor." + color.Name);
        source.FlowInto(Lifetime.Eternal, result, either => new JetRgbaColor(either.GDIColor.R, either.GDIColor.G, either.GDIColor.B, either.GDIColor.A));
        return result;
      }
    }
  }
}
