/*
 * Lets tree cells show IPresentableItem values through the ICellRenderer contract. Each method
 * casts its data object to IPresentableItem and hands the work to PresentableItemRenderer, passing
 * the theming taken from the injected UI application. The work covers drawing, measuring, hit
 * testing and tooltips. The renderer keeps no state of its own beyond that application, so calls
 * can come in any order.
 */
namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;

  using JetBrains.CommonControls;
  using JetBrains.UI;
  using JetBrains.Application.UI.Components;
  using JetBrains.UI.Icons;

  public class CellRendererPresentableItem : ICellRenderer
  {
    private readonly IUIApplication myEnvironment;

    public CellRendererPresentableItem(IUIApplication environment)
    {
      myEnvironment = environment;
    }

    public IEnumerable<IconId> GetImages(object data)
    {
      // The cast throws if data is not an IPresentableItem, and the same holds in every method
      // below.
      var item = (IPresentableItem)data;
      foreach (var image in item.Images)
        yield return image.Icon;
    }

    public Rectangle GetTextBounds(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams)
    {
      var item = (IPresentableItem)data;
      var textBounds = PresentableItemRenderer.GetTextBounds(graphics, bounds, item, renderParams, myEnvironment.Theming);
      // The rectangle is widened by half the padding on each side, so with padding 4 it gains 2
      // pixels on the left and 2 on the right while its height stays the same.
      textBounds.Inflate(renderParams.Padding / 2, 0);
      return textBounds;
    }

    public void Render(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams, bool isAnimationSupported)
    {
      var item = (IPresentableItem)data;
      if (isAnimationSupported)
      {
        // The phase is TickCount in milliseconds times 0.001, which gives seconds. Adding the data
        // object's hash code shifts that phase by a different amount for each item.
        PresentableItemRenderer.RenderAnimatedFrame(graphics, item, bounds, renderParams, myEnvironment.Theming, (Environment.TickCount + data.GetHashCode()) * 0.001);
      }
      else
      {
        PresentableItemRenderer.Render(graphics, item, bounds, renderParams, myEnvironment.Theming);
      }
    }

    public Size Measure(Graphics graphics, object data, RenderParams renderParams)
    {
      var item = (IPresentableItem)data;
      return PresentableItemRenderer.Measure(graphics, item, renderParams, myEnvironment.Theming);
    }

    public object HitTest(Graphics graphics, Point point, Rectangle bounds, object data, RenderParams renderParams, out Rectangle hitRect)
    {
      var item = (IPresentableItem)data;
      return PresentableItemRenderer.HitTest(graphics, point, bounds, item, renderParams, myEnvironment.Theming, out hitRect);
    }

    public Rectangle GetToolTipRectangle(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams)
    {
      var item = (IPresentableItem)data;
      // forceFullWidth is set here but not in GetTextBounds, so the tooltip area can differ from
      // the plain text bounds.
      return PresentableItemRenderer.GetRichTextRectangle(graphics, bounds, item, renderParams, myEnvironment.Theming, forceFullWidth: true);
    }

    public IWindowlessControl GetToolTipPainter(object data, RenderParams renderParams)
    {
      var item = (IPresentableItem)data;
      // The tooltip painter gets a clone of renderParams rather than the caller's instance.
      return WindowlessControl.Create(item.RichText, renderParams.Clone());
    }

    public string GetText(object data)
    {
      var item = (IPresentableItem)data;
      // Returns only the text of the rich text, without its formatting.
      return item.RichText.Text;
    }
  }
}
