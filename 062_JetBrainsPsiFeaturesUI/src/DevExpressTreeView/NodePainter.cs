/*
 * Paints and measures tree cells made of a row of themed icons followed by rich text, and
 * hit-tests the icon and text areas of a cell. The layout in Paint, GetCellWidth and the hit tests
 * is the same: icons sit side by side from the cell's left edge, and if there is at least one
 * icon, a 2-pixel margin comes before the text. Measurement and drawing share one RenderParams
 * instance. Its font is refreshed from the tree control on each access, and Paint rewrites its
 * colours before drawing. Changing the icon or margin layout in one method means changing it in
 * all of them, or clicks will land on the wrong part of the cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.Annotations;
using JetBrains.CommonControls;
using JetBrains.UI;
using JetBrains.Application.UI.Components;
using JetBrains.UI.Icons;
using JetBrains.Util;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class NodePainter
  {
    private const int ourImageMargin = 2;

    /// <summary>
    /// The owning tree supplies the font, appearance colours, row view info and enabled state.
    /// </summary>
    private readonly DevExpressTreeControl myTreeControl;
    private readonly IUIApplication myEnvironment;
    /// <summary>
    /// A single mutable render-parameter object reused for every measure and draw call instead of
    /// allocating one per cell.
    /// </summary>
    private readonly RenderParams myRenderParams;

    protected RenderParams RenderParams
    {
      get
      {
        // The font is copied on every read so text is measured and drawn with the tree's current
        // font even after it changes.
        myRenderParams.Font = myTreeControl.Font;
        return myRenderParams;
      }
    }

    public NodePainter([NotNull] DevExpressTreeControl treeControl, [NotNull] IUIApplication environment)
    {
      if (treeControl == null) throw new ArgumentNullException("treeControl");
      if (environment == null) throw new ArgumentNullException("environment");
      myTreeControl = treeControl;
      myEnvironment = environment;
      myRenderParams = new RenderParams();
    }
    
    /// <summary>
    /// The row info wins only under full-row select. Otherwise a node's own colour is used unless
    /// it is Color.Empty, and the tree's default row colour is the fallback.
    /// </summary>
    public Color RowBackColor(DevExpressTreeNode node)
    {
      var backColor = myTreeControl.Appearance.Row.BackColor;

      var info = myTreeControl.ViewInfo.RowsInfo[node];
      if (info != null && myTreeControl.FullRowSelect)
      {
        backColor = info.PaintAppearance.BackColor;
      }
      else
      {
        var infix = node.RowBackColor;
        if (infix != Color.Empty)
          backColor = infix;
      }
      return backColor;
    }

    public virtual bool Paint(ITreeCellPresentation cell, bool selected, bool focused, CustomDrawNodeCellEventArgs args)
    {
      if (cell == null) throw new ArgumentNullException("cell");
      if (args == null) throw new ArgumentNullException("args");

      var g = args.Graphics;
      var totalRect = args.Bounds;
      // A disabled tree draws icons greyed and text in GrayText, and it gets no selection fill.
      var isInGrayedTree = !cell.Node.DevExpressTreeControl.Enabled;

      var backColor = RowBackColor((DevExpressTreeNode) args.Node);

      // Paint row back colour, including to the left of the first column
      using (Brush b = new SolidBrush(backColor))
        g.FillRectangle(b, new Rectangle(totalRect.Left - 1, totalRect.Top, totalRect.Width + 1, totalRect.Height));

      // Paint icons
      int x = totalRect.Left;
      {
        if (cell.Images.Count > 0)
        {
          foreach (PresentableItemImage presentableImage in cell.Images)
          {
            // Each icon is centred vertically. For example, a 20-pixel row with a 16-pixel icon
            // draws at Top + 2, and x advances by each icon's width, so two 16-pixel icons from
            // Left 10 give x = 44 after the margin.
            Image image = myEnvironment.Theming.Icons[presentableImage.Icon].CurrentGdipBitmapScreenDpi;
            if (isInGrayedTree)
              ControlPaint.DrawImageDisabled(g, image, x, totalRect.Top + (totalRect.Height - image.Height) / 2, backColor);
            else
              g.DrawImageUnscaled(image, x, totalRect.Top + (totalRect.Height - image.Height) / 2, image.Width, image.Height);
            x += image.Width;
          }

          x += ourImageMargin;
        }
      }


      // This call will also allocate space for the text, taken into account the text box's font and size
      var size = cell.GetRichTextSize(g, RenderParams);

      // The cell-sized rectangle is as wide as the text and as tall as the row; it receives the
      // selection fill and focus frame. The text rectangle is only as tall as the text, centred,
      // and runs to the cell's right edge.
      var textBoundsForCell = new Rectangle(x, totalRect.Top, size.Width, totalRect.Height);
      var textBounds = new Rectangle(x, totalRect.Top + (totalRect.Height - size.Height)/2, totalRect.Right - x, size.Height);

      // The colours are reset on each paint because the shared RenderParams keeps the previous
      // cell's selection colours otherwise.
      RenderParams.ResetColors();
      RenderParams.ExpectedBackgroundColorHintMode = ExpectedBackgroundColorHintMode.Override;
      RenderParams.ExpectedBackgroundColorHint = myTreeControl.Appearance.Empty.BackColor;

      if (isInGrayedTree)
      {
        RenderParams.OverrideForegroundColor = SystemColors.GrayText;
      }
      else
      {
        if (selected)
        {
          // A tree without focus uses the HideSelectionRow appearance, so an unfocused selection
          // looks different from a focused one.
          var selectionColor = cell.Node.TreeList.HasFocus
                                 ? myTreeControl.Appearance.SelectedRow
                                 : myTreeControl.Appearance.HideSelectionRow;

          // Fill in the background colour. We already have a background row colour, but it will be a
          // more common colour (e.g. white), rather than a blue or relevant colour. The colour can also
          // bleed to the left of the text box
          using (Brush b = new SolidBrush(selectionColor.BackColor))
            g.FillRectangle(b, textBoundsForCell);

          RenderParams.NeutralBackgroundColor = selectionColor.BackColor;
          RenderParams.NeutralForegroundColor = selectionColor.ForeColor;
          RenderParams.ExpectedBackgroundColorHint = selectionColor.BackColor;
        }
      }

      cell.RichText.Draw(g, textBounds, RenderParams);

      // The focus frame is one pixel wider on each side than the text area.
      if (focused)
        ControlPaint.DrawFocusRectangle(g, new Rectangle(textBoundsForCell.Left - 1, textBoundsForCell.Top, textBoundsForCell.Width + 2, textBoundsForCell.Height));

      // Every path that does not throw returns true.
      return true;
    }

    public virtual int GetCellHeight(ITreeCellPresentation cell, Graphics graphics)
    {
      if (cell == null) throw new ArgumentNullException("cell");
      if (graphics == null) throw new ArgumentNullException("graphics");

      int height;
      // The height is the larger of the text height and the tallest icon, plus the 2-pixel margin.
      // For example, 15-pixel text with a 16-pixel icon gives 18. Icons are measured rather than
      // rendered.
      var size = cell.GetRichTextSize(graphics, RenderParams);
      height = size.Height;
      foreach (var image in cell.Images)
      {
        var s = myEnvironment.Theming.Icons[image.Icon].MeasureGdip(RasterizationResolution.ScreenDpi);
        height = Math.Max(height, s.Height);
      }

      // Add a bit of padding
      return height + ourImageMargin;
    }

    public virtual int GetCellWidth(ITreeCellPresentation cell, Graphics graphics)
    {
      if (cell == null) throw new ArgumentNullException("cell");
      if (graphics == null) throw new ArgumentNullException("graphics");

      int width;
      var size = cell.GetRichTextSize(graphics, RenderParams);
      width = size.Width;
      // The width is text plus all icon widths plus the margin, added only when icons exist. For
      // example, 80-pixel text and two 16-pixel icons give 114.
      if (cell.Images.Count > 0)
      {
        width += ourImageMargin;
        foreach (var image in cell.Images)
        {
          var s = myEnvironment.Theming.Icons[image.Icon].MeasureGdip(RasterizationResolution.ScreenDpi);
          width += s.Width;
        }
      }

      return width;
    }

    public virtual PresentableItemImage ImageHitTest(DevExpressTreeNode node, Rectangle cellBounds, Point pos, out Rectangle imageRect)
    {
      if (node == null) throw new ArgumentNullException("node");

      // No margin is added between icons here, which matches how Paint places them. The first icon
      // whose centred rectangle contains pos is returned, and imageRect is Empty when none does.
      int x = cellBounds.Left;
      foreach (PresentableItemImage presentableImage in node.Images)
      {
        var image = myEnvironment.Theming.Icons[presentableImage.Icon].MeasureGdip(RasterizationResolution.ScreenDpi);
        imageRect = new Rectangle(x, cellBounds.Top + (cellBounds.Height - image.Height)/2, image.Width, image.Height);
        if (imageRect.Contains(pos))
          return presentableImage;
        x += image.Width;
      }

      imageRect = Rectangle.Empty;
      return null;
    }
    
    public virtual bool TextRectangleHitTest(DevExpressTreeNode node, Rectangle cellBounds, Point pos, out Rectangle textRect)
    {
      if (node == null) throw new ArgumentNullException("node");

      // The text starts after the icons and margin, as in Paint, but the hit area spans the full
      // cell height rather than only the text height.
      int x = cellBounds.Left;
      if (node.Images.Count > 0)
      {
        foreach (PresentableItemImage presentableImage in node.Images)
        {
          var image = myEnvironment.Theming.Icons[presentableImage.Icon].MeasureGdip(RasterizationResolution.ScreenDpi);
          x += image.Width;
        }
        x += ourImageMargin;
      }

      // A screen graphics context is created just to measure the text and is disposed straight
      // after.
      using (IGraphicsContainer ic = GraphicsContainer.FromScreen())
      {
        textRect = new Rectangle(x, cellBounds.Top, node.GetRichTextSize(ic.Graphics, RenderParams).Width, cellBounds.Height);
      }

      return textRect.Contains(pos);
    }

    /// <summary>
    /// Hit-testing the text of the cell.  This returns true if the node contains a presentable text which should be rendered
    /// (and hence a hit test on the text is legal and relevant), and:
    ///   - cellBounds can be given a dummy value of (0, 0, 0, 0), where pos applies only the the node's text boundaries
    ///   - cellBounds is correctly filled to be relabled to the cell of the tree control (e.g. column width) in which pos is tested against the text.
    /// </summary>
    public virtual bool TextHitTest(DevExpressTreeNode node, Rectangle cellBounds, Point pos, out Rectangle textRect)
    {
      if (node == null) throw new ArgumentNullException("node");

      // Unlike TextRectangleHitTest, the rectangle here is the text's own height, centred
      // vertically in the cell.
      int x = cellBounds.Left;
      if (node.Images.Count > 0)
      {
        foreach (PresentableItemImage presentableImage in node.Images)
        {
          var image = myEnvironment.Theming.Icons[presentableImage.Icon].MeasureGdip(RasterizationResolution.ScreenDpi);
          x += image.Width;
        }
        x += ourImageMargin;
      }

      using(IGraphicsContainer ic = GraphicsContainer.FromScreen())
      {
        Size size = node.GetRichTextSize(ic.Graphics, RenderParams);
        textRect = new Rectangle(x, cellBounds.Top + (cellBounds.Height - size.Height)/2, size.Width, size.Height);
      }

      return textRect.Contains(pos);
    }
  }
}
