/*
 * Wraps another hit-test context. Zoom and HitTestRadius are copied from it once at construction
 * into own fields, which can then be changed without touching the inner context. CanvasControl and
 * Lookup are always passed through.
 */
using System;
using zaldaNia.Controls;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Support
{
  /// <summary>
  /// A context that delegates to another context and keeps its own modifiable values.
  /// </summary>
  internal class DelegatingHitTestContext : IGraphObjectHitTester, IConfigurableContext
  {
    internal readonly IGraphObjectHitTester Inner;
    private double _zoom;
    private double _hitTestRadius;

    /// <summary>
    /// Changes to the inner context's values after this point are not seen here.
    /// </summary>
    internal DelegatingHitTestContext(IGraphObjectHitTester inner)
    {
      Inner = inner;
      HitTestRadius = Inner.HitTestRadius;
      Zoom = Inner.Zoom;
    }

    public double Zoom
    {
      get
      {
        return _zoom;
      }
      set
      {
        _zoom = value;
      }
    }

    public double HitTestRadius
    {
      get
      {
        return _hitTestRadius;
      }
      set
      {
        _hitTestRadius = value;
      }
    }

    public CanvasControl CanvasControl
    {
      get
      {
        return Inner.CanvasControl;
      }
    }

    public object Lookup(Type type)
    {
      return Inner.Lookup(type);
    }
  }
}
