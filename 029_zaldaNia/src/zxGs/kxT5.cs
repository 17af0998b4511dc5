using zaldaNia.Geometry;

namespace zxGs
{
  /// <summary>
  /// Utility class providing <see cref="zxGs.Lx1I"/> implementations.
  /// </summary>
  public static class kxT5
  {

    /// <summary>
    /// This reads the bounds object on every call rather than copying it once, so later changes to
    /// it show through.
    /// </summary>
    private class BoundsProvider : Lx1I
    {
      private readonly GxoV bounds;

      public BoundsProvider(GxoV bounds)
      {
        this.bounds = bounds;
      }

      public RectD GetBounds(rxOl context)
      {
        return new RectD(bounds);
      }
    }

    #region Bound Providers

    /// <param name="bounds">The bounds to return.</param>
    /// <returns>A bound provider that returns the current value of the specified bounds.</returns>
    [Fxfb]
    public static Lx1I rxT4([Fxfb] GxoV bounds)
    {
      return new BoundsProvider(bounds);
    }

    /// <summary>
    /// A bounds provider that returns <see cref="P:zaldaNia.Geometry.RectD.Empty" />.
    /// </summary>
    [Fxfb]
    public static readonly Lx1I QxT9 = new BoundsProvider((GxoV)RectD.Empty);

    /// <summary>
    /// A bounds provider that returns <see cref="P:zaldaNia.Geometry.RectD.Infinite"/>.
    /// </summary>
    [Fxfb]
    public static readonly Lx1I CxTQ = new BoundsProvider((GxoV)RectD.Infinite);

    #endregion
  }
}
