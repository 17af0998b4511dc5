namespace zaldaNia.Canvas.Geometry
{
  /// <summary>
  /// Immutable size type that represents the area of a rectangle.
  /// </summary>
  public sealed class ImmutableSize : ISize
  {
    private readonly double height;
    private readonly double width;

    /// <summary>
    /// Creates a new size instance.
    /// </summary>
    /// <param name="width">the width x component which must be greater or equal to 0</param>
    /// <param name="height">the height y component which must be greater or equal to 0</param>
    /// <returns>returns a new size instance or <see cref="Empty"/> if the given width and height is 0</returns>
    public static ImmutableSize Create(double width, double height)
    {
      // Only the 0 by 0 case returns the shared Empty instance; every other input allocates.
      // Negative input is not rejected.
      if (width == 0 && height == 0)
        return Empty;

      return new ImmutableSize(width, height);
    }

    /// <summary>
    /// Creates a new size instance with the given dimensions.
    /// </summary>
    /// <param name="width">the width which must be greater or equal to 0</param>
    /// <param name="height">the height which must be greater or equal to 0</param>
    public ImmutableSize(double width, double height)
    {
      this.width = width;
      this.height = height;
    }

    /// <summary>
    /// Width component of this size
    /// </summary>
    public double Width
    {
      get
      {
        return width;
      }
    }

    /// <summary>
    /// Height component of this size
    /// </summary>
    public double Height
    {
      get
      {
        return height;
      }
    }

    /// <summary>
    /// Gets a size for which <see cref="Width"/> and <see cref="Height"/> are both
    /// <see cref="double.MaxValue"/>.
    /// </summary>
    public static readonly ImmutableSize Unbound = new ImmutableSize(double.MaxValue, double.MaxValue);

    /// <summary>
    /// Gets an empty size with <see cref="Width"/> and <see cref="Height"/> 0.
    /// </summary>
    public static readonly ImmutableSize Empty = new ImmutableSize(0, 0);

    /// <summary>
    /// Gets a size object with <see cref="Width"/> and <see cref="Height"/> 0.
    /// </summary>
    public static readonly ImmutableSize Zero = new ImmutableSize(0, 0);
  }
}
