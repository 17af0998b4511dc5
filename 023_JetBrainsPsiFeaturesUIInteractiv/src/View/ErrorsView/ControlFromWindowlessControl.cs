/*
 * Hosts a windowless control inside a WinForms control. The constructor sizes the host to the
 * windowless control's unconstrained desired size and repaints whenever that control reports
 * itself dirty. Layout hands the client rectangle on as its bounds, and painting clears the
 * background before the windowless control draws.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView
{
  using System.Drawing;
  using System.Windows.Forms;

  using JetBrains.Annotations;
  using JetBrains.Application.UI.Controls;
  using JetBrains.DataFlow;
  using JetBrains.Util;
  using JetBrains.Util.Logging;
  using JetBrains.Util.NetFX.Interop.GraphicsContainers;

  internal class ControlFromWindowlessControl : Control
  {
    [NotNull] private readonly IWindowlessControl myWindowlessControl;

    public ControlFromWindowlessControl([NotNull] IWindowlessControl windowlessControl)
    {
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      myWindowlessControl = windowlessControl;
      // Invalidate only marks the host for a later repaint, so dirty notifications cost no
      // immediate drawing.
      myWindowlessControl.GottenDirty.Advise(() => Invalidate());
      // A limit of int.MaxValue in both directions asks for the natural size without constraint.
      using (IGraphicsContainer container = GraphicsContainers.FromControl(this))
        Size = myWindowlessControl.GetDesiredSize(container, new Size(int.MaxValue, int.MaxValue));
    }

    protected override void OnPaint([NotNull] PaintEventArgs e)
    {
      // Logger.Catch keeps an exception thrown while painting from escaping the paint handler.
      Logger.Catch(delegate
      {
        using (Brush brush = new SolidBrush(BackColor))
        {
          e.Graphics.FillRectangle(brush, ClientRectangle);
        }
        GraphicsContainers.SetHighQuality(e.Graphics);
        using (IGraphicsContainer gcontainer = GraphicsContainers.FromGraphicsOrControl(e.Graphics, this))
        {
          myWindowlessControl.Paint(gcontainer);
        }
      });
    }

    protected override void OnLayout([NotNull] LayoutEventArgs args)
    {
      using (IGraphicsContainer container = GraphicsContainers.FromControl(this))
        myWindowlessControl.SetBounds(container, ClientRectangle);
    }
  }
}
