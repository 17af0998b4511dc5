// Stand-in for WPF's thickness of a frame's four sides (Mono has no WPF), for the tests' output only: a WinForms panel
// drawn with a border of these widths, or 039's parameter info with its paddings, runs under Mono with it.
namespace System.Windows
{
  public struct Thickness
  {
    public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength)
    {
    }

    public Thickness(double left, double top, double right, double bottom)
    {
      Left = left;
      Top = top;
      Right = right;
      Bottom = bottom;
    }

    public double Left { get; set; }

    public double Top { get; set; }

    public double Right { get; set; }

    public double Bottom { get; set; }
  }
}
