namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// The grid that the edge router aligns the edges to: lines at the origin and at each multiple
  /// of the spacing from it, in both directions.
  /// </summary>
  public class Grid
  {
    private readonly double originX;
    private readonly double originY;
    private readonly double spacing;

    public Grid( double originX, double originY, double spacing )
    {
      this.originX = originX;
      this.originY = originY;
      this.spacing = spacing;
    }

    public virtual double OriginX
    {
      get { return originX; }
    }

    public virtual double OriginY
    {
      get { return originY; }
    }

    public virtual double Spacing
    {
      get { return spacing; }
    }
  }
}
