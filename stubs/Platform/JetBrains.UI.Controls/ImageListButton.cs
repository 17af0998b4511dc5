// Stand-in for the platform's WinForms button drawn as an image of an image list: the normal image, the hot one while the
// mouse is over it, the pressed one while it is held down.
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.UI.Components;

namespace JetBrains.UI.Controls
{
  public class ImageListButton : Control
  {
    private bool myIsHot;
    private bool myIsPressed;

    public ImageListButton(IUIApplication environment)
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
    }

    public ImageList ImageList { get; set; }

    public int NormalImageIndex { get; set; }

    public int HotImageIndex { get; set; }

    public int PressedImageIndex { get; set; }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      var index = myIsPressed ? PressedImageIndex : myIsHot ? HotImageIndex : NormalImageIndex;
      if (ImageList != null && index >= 0 && index < ImageList.Images.Count)
        e.Graphics.DrawImage(ImageList.Images[index], ClientRectangle);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      myIsHot = true;
      Invalidate();
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      myIsHot = false;
      Invalidate();
      base.OnMouseLeave(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      myIsPressed = true;
      Invalidate();
      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      myIsPressed = false;
      Invalidate();
      base.OnMouseUp(e);
    }
  }
}
