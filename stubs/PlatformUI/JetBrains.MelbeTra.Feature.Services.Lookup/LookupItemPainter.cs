// Stand-in for the completion engine's painter of a lookup's items (a renderer, not rebuilt: items are measured by their
// text in the window's font).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Util.Interop;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public class LookupItemPainter
  {
    private readonly LookupWindowOptions myOptions;

    public LookupItemPainter(Lifetime lifetime, LookupWindowOptions options, ISolution solution, ITheming theming, LookupWindowsSharedCache cache)
    {
      myOptions = options;
    }

    /// <summary>The item height, the widest item's width, the widest text's offset and the hint to draw the text with.</summary>
    public (int itemHeight, int maxItemWidth, int maxTextOffset, TextRenderingHint renderingHint) MeasureAllItems(IEnumerable<object> items, int width, IGraphicsContainer gc, in Dim dim)
    {
      var font = myOptions?.LookupFont ?? SystemFonts.DefaultFont;
      int height = 0, maxWidth = 0;
      foreach (var item in items)
      {
        var size = TextRenderer.MeasureText(gc.Graphics, item?.ToString() ?? string.Empty, font);
        height = Math.Max(height, size.Height);
        maxWidth = Math.Min(width, Math.Max(maxWidth, size.Width));
      }
      return (height, maxWidth, 0, TextRenderingHint.SystemDefault);
    }

    /// <summary>The dimensions of the items at a resolution.</summary>
    public readonly struct Dim
    {
      public Dim(DpiResolution dpi)
      {
        Dpi = dpi;
      }

      public DpiResolution Dpi { get; }
    }
  }
}
