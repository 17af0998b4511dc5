/*
 * Adapts IPresentableItem cell data to the tree's ICellRenderer contract. Each method casts the
 * untyped data to IPresentableItem and hands it to the static PresentableItemRenderer, together
 * with the theming of the injected UI application. Drawing, measuring, hit testing and tooltip
 * placement all use the same renderer and theming, so their geometry agrees. Data of any other
 * type fails the cast with InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using JetBrains.Annotations;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.Icons;
using JetBrains.UI;
using JetBrains.UI.Controls.Utils;
using JetBrains.UI.Extensions;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using JetBrains.Util.NetFX.Interop;

namespace JetBrains.PsiFeatures.UIInteractive.Core.DevExpressTreeView;

public class CellRendererPresentableItem : ICellRenderer
{
  /// <summary>
  /// Only its Theming is read, once per call, so theme changes reach the next paint.
  /// </summary>
  [NotNull] private readonly IUIApplication myEnvironment;

  public CellRendererPresentableItem([NotNull] IUIApplication environment)
  {
    myEnvironment = environment;
  }

  public IEnumerable<IconId> GetImages(object data)
  {
    var item = (IPresentableItem) data;
    foreach (var image in item.Images)
      yield return image.Icon;
  }

  public Rectangle GetTextBounds(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams)
  {
    var item = (IPresentableItem) data;
    var textBounds = PresentableItemRenderer.GetTextBounds(gc, bounds, item, renderParams, myEnvironment.Theming);
    // Widens the text box by half the DPI-scaled gap on each side. For example, a 5 px gap gives
    // Inflate(2, 0): integer division drops the odd pixel, and the total width grows by 4.
    textBounds.Inflate(PresentableItemRenderer.Gap.ToWinFormsSize(gc.Dpi()).Width / 2, 0);
    return textBounds;
  }

  public void Render(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams, bool isAnimationSupported = false)
  {
    var item = (IPresentableItem) data;
    // Environment.TickCount is in milliseconds, so the 0.001 factor makes the phase advance by 1
    // per second. Adding the data's hash code offsets each item, so items with different hash
    // codes animate out of step.
    if (isAnimationSupported)
      PresentableItemRenderer.RenderAnimatedFrame(gc, item, bounds, renderParams, myEnvironment.Theming, (Environment.TickCount + data.GetHashCode()) * 0.001);
    else
      PresentableItemRenderer.Render(gc, item, bounds, renderParams, myEnvironment.Theming);
  }

  public Size Measure(IGraphicsContainer gc, object data, RenderParams renderParams)
  {
    var item = (IPresentableItem) data;
    return PresentableItemRenderer.Measure(gc, item, renderParams, myEnvironment.Theming);
  }

  public object HitTest(IGraphicsContainer gc, Point point, Rectangle bounds, object data, RenderParams renderParams, out Rectangle hitRect)
  {
    var item = (IPresentableItem) data;
    return PresentableItemRenderer.HitTest(gc, point, bounds, item, renderParams, myEnvironment.Theming, out hitRect);
  }

  public Rectangle GetToolTipRectangle(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams)
  {
    var item = (IPresentableItem) data;
    return PresentableItemRenderer.GetRichTextRectangle(gc, bounds, item, renderParams, myEnvironment.Theming, true);
  }

  public IAutomation GetToolTipPainter(object data, RenderParams renderParams)
  {
    var item = (IPresentableItem) data;
    // Throws if the item's RichText is not a RichTextBlock. The automation gets a clone of
    // renderParams rather than the caller's instance.
    return WindowlessControlAutomation.Create((RichTextBlock) item.RichText, renderParams.Clone());
  }

  public string GetText(object data)
  {
    var item = (IPresentableItem) data;
    // Plain text without formatting, used where the cell needs a string.
    return item.RichText.Text;
  }
}
