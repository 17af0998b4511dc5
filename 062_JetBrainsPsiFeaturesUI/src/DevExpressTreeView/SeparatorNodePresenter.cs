using System;
using System.Drawing;
using JetBrains.UI.RichText;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  /// <summary>
  /// Draws a separator node as a 1 px line across the middle of its row, in the tree's foreground tinted into its
  /// background; the row is as tall as a line of the tree's text, and a separator is never drawn selected.
  /// </summary>
  public class SeparatorNodePresenter : ICustomModelNodePresenter
  {
    private readonly IUIApplication myEnvironment;

    public SeparatorNodePresenter(IUIApplication environment)
    {
      myEnvironment = environment;
    }

    public Size Measure(Graphics g, TreeModels.TreeModelNode modelNode, TreeModelViewNode viewNode, RenderParams renderParams)
    {
      if (g == null)
        throw new ArgumentNullException("g");
      return new Size(0, System.Windows.Forms.Control.DefaultFont.Height);
    }

    public void Draw(Graphics g, Rectangle bounds, TreeModels.TreeModelNode modelNode, TreeModelViewNode viewNode, RenderParams renderParams)
    {
      if (g == null)
        throw new ArgumentNullException("g");
      Color color = myEnvironment.Theming.GetCurrentColorTheme().GetGDIColorBlended(ThemeColor.ToolWindowTreeForeground, ThemeColor.ToolWindowTreeBackground, 0.35);
      using (var pen = new Pen(color))
        g.DrawLine(pen, bounds.Left, bounds.Top + bounds.Height / 2, bounds.Right, bounds.Top + bounds.Height / 2);
    }

    public void DrawSelection(Graphics g, Rectangle bounds, TreeModels.TreeModelNode modelNode, TreeModelViewNode viewNode, Color selectionColor, RenderParams renderParams)
    {
    }
  }
}
