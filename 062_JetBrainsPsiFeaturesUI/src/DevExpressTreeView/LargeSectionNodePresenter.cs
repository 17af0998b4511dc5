/*
 * Draws tree nodes as taller section headers. Measure scales the item's normal height by a ratio,
 * 1.7 unless given. Draw places the item near the bottom of the taller row and puts a 2-pixel
 * gradient line along the bottom edge. DrawSelection fills only as wide as the indented text. All
 * three read the IPresentableItem from the view's model column, and they draw nothing or measure
 * empty when the cell holds none.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using JetBrains.CommonControls;
using JetBrains.TreeModels;
using JetBrains.UI;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.UI.RichText;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class LargeSectionNodePresenter : ICustomModelNodePresenter
  {
    private const double DEFAULT_RATIO = 1.7;
    private readonly IUIApplication myEnvironment;
    private readonly double myRatio = DEFAULT_RATIO;

    public LargeSectionNodePresenter(IUIApplication environment)
    {
      myEnvironment = environment;
    }

    public LargeSectionNodePresenter(double ratio, IUIApplication environment)
    {
      myEnvironment = environment;
      myRatio = ratio;
    }

    public Size Measure(Graphics g, TreeModelNode modelNode, TreeModelViewNode viewNode, RenderParams renderParams)
    {
      if (g == null)
        throw new ArgumentNullException("g");
      if (modelNode == null)
        throw new ArgumentNullException("modelNode");
      if (viewNode == null)
        throw new ArgumentNullException("viewNode");

      IPresentableItem item = GetPresentableItem(viewNode);
      if (item == null)
        return Size.Empty;

      Size result = PresentableItemRenderer.Measure(g, item, renderParams, myEnvironment.Theming);
      // The scaled height is truncated. Example: a 16-pixel item at 1.7 gives 27.2, which becomes
      // 27.
      return new Size(result.Width, (int) (result.Height*myRatio));
    }

    public void Draw(Graphics g, Rectangle bounds, TreeModelNode modelNode, TreeModelViewNode viewNode, RenderParams renderParams)
    {
      if (g == null)
        throw new ArgumentNullException("g");
      if (modelNode == null)
        throw new ArgumentNullException("modelNode");
      if (viewNode == null)
        throw new ArgumentNullException("viewNode");

      IPresentableItem item = GetPresentableItem(viewNode);
      if (item == null)
        return;

      var size = PresentableItemRenderer.Measure(g, item, renderParams, myEnvironment.Theming);
      // Indents the item 8 pixels and sets its bottom 4 pixels above the row's bottom, which keeps
      // it clear of the 2-pixel line.
      var itemBounds = new Rectangle(bounds.Left + 8, bounds.Bottom - size.Height - 4, bounds.Width - 8, size.Height);

      Rectangle sideBounds = new Rectangle(bounds.Left, bounds.Bottom - 2, bounds.Width, 2);

      // The gradient runs horizontally from a 0.35 blend of the tree foreground and background
      // colors to the plain background.
      Color c2 = myEnvironment.Theming.GetCurrentColorTheme().GetGDIColorBlended(ThemeColor.ToolWindowTreeForeground, ThemeColor.ToolWindowTreeBackground, 0.35);
      Color c1 = myEnvironment.Theming.GetCurrentColorTheme().GetGDIColor(ThemeColor.ToolWindowTreeBackground);
      using (Brush gradientBrush = new LinearGradientBrush(sideBounds, c2, c1, LinearGradientMode.Horizontal))
      {
        g.FillRectangle(gradientBrush, sideBounds);
      }

      PresentableItemRenderer.Render(g, item, itemBounds, renderParams, myEnvironment.Theming);
    }

    public void DrawSelection(Graphics g, Rectangle bounds, TreeModelNode modelNode, TreeModelViewNode viewNode, Color selectionColor, RenderParams renderParams)
    {
      if (g == null)
        throw new ArgumentNullException("g");
      if (modelNode == null)
        throw new ArgumentNullException("modelNode");
      if (viewNode == null)
        throw new ArgumentNullException("viewNode");

      IPresentableItem item = GetPresentableItem(viewNode);
      if (item == null)
        return;

      var size = PresentableItemRenderer.Measure(g, item, renderParams, myEnvironment.Theming);
      var itemBounds = new Rectangle(bounds.Left + 8, bounds.Bottom - size.Height - 4, bounds.Width - 8, size.Height);
      // The bounds are recomputed exactly as in Draw, so the selection matches where the text was
      // rendered.
      var textBounds = PresentableItemRenderer.GetTextBounds(g, itemBounds, item, renderParams, myEnvironment.Theming);
      using (Brush brush = new SolidBrush(selectionColor))
        g.FillRectangle(brush, new Rectangle(bounds.X, bounds.Y, textBounds.Width + (itemBounds.Left * 2), bounds.Height));
    }

    private static IPresentableItem GetPresentableItem(TreeModelViewNode viewNode)
    {
      // Expects the node's view to be a TreeModelPresentableView; a cell value of another type
      // yields null.
      object cellValue = viewNode.GetCellValue(((TreeModelPresentableView)viewNode.TreeModelView).ModelColumn);
      return cellValue as IPresentableItem;
    }
  }
}
