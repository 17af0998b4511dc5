// Stand-in for the platform's rectangle of a text control's graphics.
namespace JetBrains.TextControl.Graphics
{
  public struct Rect
  {
    /// <summary>The empty rectangle, at the origin.</summary>
    public static readonly Rect EMPTY = new Rect(new X(0), new Y(0), new Width(0), new Height(0));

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
