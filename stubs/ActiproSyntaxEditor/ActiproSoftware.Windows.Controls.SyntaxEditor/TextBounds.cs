// Stand-in for the commercial code editor's bounds of a range of text in a view.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
  public struct TextBounds
  {
    public TextBounds(double left, double top, double width, double height)
    {
      Left = left;
      Top = top;
      Width = width;
      Height = height;
    }

    public double Left { get; }
    public double Top { get; }
    public double Width { get; }
    public double Height { get; }
    public double Bottom => Top + Height;

    public System.Windows.Rect Rect => new System.Windows.Rect(Left, Top, Width, Height);
  }
}
