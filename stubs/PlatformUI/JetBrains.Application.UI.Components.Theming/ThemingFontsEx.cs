// Stand-in for the platform's fonts of the IDE's theming (a host part, not rebuilt): the font of tooltips and hints, the
// system's status font, which a host that switches fonts changes.
using System.Drawing;
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Components.Theming
{
  public static class ThemingFontsEx
  {
    private static readonly ConditionalWeakTable<ITheming, IProperty<Font>> ourTipFonts = new ConditionalWeakTable<ITheming, IProperty<Font>>();

    extension(ITheming theming)
    {
      public IProperty<Font> TipFont => ourTipFonts.GetValue(theming, _ => new Property<Font>("ITheming.TipFont", SystemFonts.StatusFont));
    }
  }
}
