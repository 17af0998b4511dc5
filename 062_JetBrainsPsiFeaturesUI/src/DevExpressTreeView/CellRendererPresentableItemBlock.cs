/*
 * Adapts PresentableItemBlock data to the ICellRenderer contract used by the tree view. Each
 * method casts the untyped data object to PresentableItemBlock. Measuring, drawing, hit-testing
 * and text bounds go to the static PresentableItemBlockRenderer, which also receives the theming
 * from the UI application passed in at construction. Icons and text come straight from the block's
 * own members.
 */
using System.Collections.Generic;
using System.Drawing;
using JetBrains.CommonControls;
using JetBrains.UI;
using JetBrains.Application.UI.Components;
using JetBrains.UI.Icons;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  /// <summary>
  /// Implements <see cref="ICellRenderer"/> for a <see cref="PresentableItemBlock"/>.
  /// </summary>
  public class CellRendererPresentableItemBlock : ICellRenderer
  {
    /// <summary>
    /// Only its Theming is used, and it is read again on every call rather than cached here.
    /// </summary>
    private readonly IUIApplication myEnvironment;

    public CellRendererPresentableItemBlock(IUIApplication environment)
    {
      myEnvironment = environment;
    }

    /// <summary>
    /// As an iterator, the cast and the walk over Images run only when the caller enumerates the
    /// result, so a wrong data type fails there rather than at this call.
    /// </summary>
    public IEnumerable<IconId> GetImages(object data)
    {
      var presentableItemBlock = (PresentableItemBlock) data;
      foreach (var image in presentableItemBlock.Images)
        yield return image.Icon;
    }

    public Rectangle GetTextBounds(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams)
    {
      // Like the other casts here, a non-PresentableItemBlock argument throws
      // InvalidCastException. A null passes the cast and fails on first member use.
      var presentableItemBlock = (PresentableItemBlock) data;
      var rectangle =
        PresentableItemBlockRenderer.GetTextBounds(graphics, bounds, presentableItemBlock, renderParams, myEnvironment.Theming);
      // Widens the box by half the padding on each side and leaves the height alone: with Padding
      // 6, a 100-wide rectangle at X 10 becomes 106 wide at X 7. Integer division drops odd
      // remainders, so Padding 5 adds 2 per side.
      rectangle.Inflate(renderParams.Padding/2, 0);
      return rectangle;
    }

    public void Render(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams, bool isAnimationSupported)
    {
      var presentableItemBlock = (PresentableItemBlock) data;
      PresentableItemBlockRenderer.Render(graphics, presentableItemBlock, bounds, renderParams, myEnvironment.Theming);
    }

    public Size Measure(Graphics graphics, object data, RenderParams renderParams)
    {
      var presentableItemBlock = (PresentableItemBlock) data;
      return PresentableItemBlockRenderer.Measure(graphics, presentableItemBlock, renderParams, myEnvironment.Theming);
    }

    public object HitTest(Graphics graphics, Point point, Rectangle bounds, object data, RenderParams renderParams, out Rectangle hitRect)
    {
      var presentableItemBlock = (PresentableItemBlock) data;
      return PresentableItemBlockRenderer.HitTest(graphics, point, bounds, presentableItemBlock, renderParams, myEnvironment.Theming, out hitRect);
    }

    public Rectangle GetToolTipRectangle(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams)
    {
      var presentableItemBlock = (PresentableItemBlock) data;
      return PresentableItemBlockRenderer.GetRichTextRectangle(graphics, bounds, presentableItemBlock,
        renderParams, myEnvironment.Theming);
    }

    public IWindowlessControl GetToolTipPainter(object data, RenderParams renderParams)
    {
      // Unlike the other members, this passes no theming: only the block's RichText and a cloned
      // RenderParams reach the painter.
      return WindowlessControl.Create(((PresentableItemBlock) data).RichText, renderParams.Clone());
    }

    public string GetText(object data)
    {
      var presentableItemBlock = (PresentableItemBlock) data;
      // Gives the plain text of RichText, with no formatting and nothing from the images.
      return presentableItemBlock.RichText.Text;
    }
  }
}
