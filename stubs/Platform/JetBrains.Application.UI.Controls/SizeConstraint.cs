// Stand-in for the platform's limit of a control's preferred size: a size whose zero sides set no limit.
namespace JetBrains.Application.UI.Controls
{
  public readonly struct SizeConstraint
  {
    public SizeConstraint(int maxWidth, int maxHeight)
    {
      MaxWidth = maxWidth;
      MaxHeight = maxHeight;
    }

    /// <summary>int.MaxValue for no limit.</summary>
    public int MaxWidth { get; }

    /// <summary>int.MaxValue for no limit.</summary>
    public int MaxHeight { get; }

    /// <summary>Whether it sets no limit at all.</summary>
    public bool IsEmpty => MaxWidth == int.MaxValue && MaxHeight == int.MaxValue;

    public static explicit operator SizeConstraint(System.Drawing.Size size) =>
      new SizeConstraint(size.Width > 0 ? size.Width : int.MaxValue, size.Height > 0 ? size.Height : int.MaxValue);
  }
}
