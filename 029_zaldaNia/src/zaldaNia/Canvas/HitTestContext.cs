/*
 * Holds a fixed zoom factor and hit-test radius for hit queries; Lookup returns null for every
 * type.
 */
namespace zaldaNia.Canvas
{
  using System;

  public class HitTestContext : ICanvasContext
  {
    private readonly double _hitTestRadius;
    private readonly double _zoom;

    public HitTestContext(double zoom, double hitTestRadius)
    {
      _hitTestRadius = hitTestRadius;
      _zoom = zoom;
    }

    public double Zoom {
      get { return _zoom; }
    }

    public double HitTestRadius {
      get { return _hitTestRadius; }
    }

    public virtual object Lookup(Type type) {
      return null;
    }

    /// <summary>
    /// Shared instance with zoom 1 and a hit-test radius of 3.
    /// </summary>
    public static readonly ICanvasContext Default = new HitTestContext(1, 3);
  }
}
