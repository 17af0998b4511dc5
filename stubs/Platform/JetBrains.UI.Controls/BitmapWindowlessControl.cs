// Stand-in for the platform's windowless control that paints a bitmap, sized to it, and is painted again when the
// bitmap changes.
using System.Drawing;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.UI.Controls
{
  public class BitmapWindowlessControl : IWindowlessControl
  {
    private Rectangle myBounds;

    public BitmapWindowlessControl()
    {
      Bitmap.Change.Advise(Lifetime.Eternal, _ =>
      {
        WantsResize.Fire();
        GottenDirty.Fire();
      });
    }

    /// <summary>The bitmap painted; null paints nothing.</summary>
    public IProperty<Bitmap> Bitmap { get; } = new Property<Bitmap>("BitmapWindowlessControl.Bitmap");

    public ISimpleSignal GottenDirty { get; } = new SimpleSignal("BitmapWindowlessControl.GottenDirty");

    public ISimpleSignal WantsResize { get; } = new SimpleSignal("BitmapWindowlessControl.WantsResize");

    public bool AutoActivate { get; set; }

    public Rectangle Bounds => myBounds;

    public void SetLayout(LayoutResult layout) => myBounds = layout.Bounds;

    public Size GetDesiredSize(IGraphicsContainer container, Size limit) =>
      Bitmap.Value == null ? Size.Empty : new Size(System.Math.Min(Bitmap.Value.Width, limit.Width), System.Math.Min(Bitmap.Value.Height, limit.Height));

    public void SetBounds(IGraphicsContainer container, Rectangle bounds) => myBounds = bounds;

    public void Paint(IGraphicsContainer container)
    {
      if (Bitmap.Value != null)
        container.Graphics.DrawImageUnscaled(Bitmap.Value, myBounds);
    }
  }
}
