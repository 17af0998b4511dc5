// Stand-in for the platform's live font of painting rich text: the params take the font's value and each value it
// changes to while the lifetime lasts.
using System.Drawing;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.UI.RichText
{
  public static class RenderParamsFontEx
  {
    public static void SetFontLive(this RenderParams renderParams, Lifetime lifetime, IProperty<Font> font)
    {
      renderParams.Font = font.Value;
      font.Change.Advise(lifetime, value => renderParams.Font = font.Value);
    }
  }
}
