// Stand-in for WPF's length of a grid's row or column (Mono has no WPF), for the tests' output only: a value in a unit
// (pixels, a star's share, or the content's size).
namespace System.Windows
{
  public struct GridLength
  {
    public GridLength(double pixels) : this(pixels, GridUnitType.Pixel)
    {
    }

    public GridLength(double value, GridUnitType type)
    {
      Value = value;
      GridUnitType = type;
    }

    public static GridLength Auto => new GridLength(1, GridUnitType.Auto);

    public double Value { get; }

    public GridUnitType GridUnitType { get; }
  }
}
