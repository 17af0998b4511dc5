using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Drawing
{
/// <summary>Factory methods and constants for <see cref="IHitTestable"/> instances.
/// </summary>
/// <seealso cref="HitTestDelegate"/>
public static class HitTests  {
  /// <summary>
  /// Gets a <see cref="IHitTestable"/> that answers all
  /// questions with <code>false</code>.
  /// </summary>
  public static readonly IHitTestable Never = new ConstantHitTest(false);

  /// <summary>
  /// Gets a <see cref="IHitTestable"/> that answers all
  /// questions with <code>true</code>.
  /// </summary>
  ///<returns>instance of hit testable</returns>
  public static readonly IHitTestable Always = new ConstantHitTest(true);

  /// <summary>
  /// Creates a new <see cref="IHitTestable"/> for the given delegate
  /// </summary>
  public static IHitTestable Create(HitTestDelegate handler) {
    return new DelegateHandler(handler);
  }

  private class DelegateHandler : IHitTestable
  {
    private readonly HitTestDelegate handler;
    public DelegateHandler(HitTestDelegate aHandler)
    {
      this.handler = aHandler;
    }
    
    /// <summary>
    /// Checks if the delegate reports a hit.
    /// </summary>
    /// <param name="p">The point to test for a hit.</param>
    /// <param name="ctx">The current ICanvasContext.</param>
    /// <returns>Whether the delegate reports a hit at the given point.</returns>
    public bool IsHit(PointD p, ICanvasContext ctx)
    {
      return handler(p, ctx);
    }
  }

  private class ConstantHitTest : IHitTestable
  {
    /// <summary>
    /// Returned for every point and context, whatever is passed in.
    /// </summary>
    private readonly bool always;
    public ConstantHitTest( bool aAlways )
    {
      this.always = aAlways;
    }
    
   /// <summary>
   /// Check whether point p is hit (constant either true or false).
   /// </summary>
   /// <param name="p">The point.</param>
   /// <param name="ctx">The current ICanvasContext.</param>
   /// <returns></returns>
    public bool IsHit( PointD p, ICanvasContext ctx )
    {
      return always;
    }
  }
}

}
