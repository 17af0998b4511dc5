// Stand-in for the platform's rectangle of a text control's graphics.
namespace JetBrains.TextControl.Graphics
{
  public struct Rect
  {
    public Rect(X x, Y y, Width width, Height height)
    {
      Left = x;
      Top = y;
      Width = width;
      Height = height;
    }

    public X Left { get; }

    public Y Top { get; }

    public Width Width { get; }

    public Height Height { get; }
  }
}
