using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Drawing
{

/// <summary>Factory for constant and bounds based visibility tests.
/// </summary>
public class VisibilityTests : IVisibilityTest
{

  /// <summary>Always-visible test.</summary>
  public static readonly VisibilityTests Always = new VisibilityTests(true);

  /// <summary>Never-visible test.</summary>
  public static readonly VisibilityTests Never  = new VisibilityTests(false);
  
  /// <summary>
  /// The constant answer, fixed for the shared Always and Never instances; the private constructor
  /// allows no other values.
  /// </summary>
  private readonly bool visibility;

  /// <summary>Creates a visibility test that compares the given rectangle with the clipping rectangle.
  /// </summary>
  /// <param name="rect">the rectangle which is intersected with the clip rectangle </param>
  /// <returns>
  /// A test that reports <see langword="true" /> if the supplied clip rectangle intersects <paramref name="rect" />,
  /// <see langword="false" /> otherwise.
  /// </returns>
  public static IVisibilityTest ForBounds(zaldaNia.Canvas.Geometry.IRectangle rect)
  {
    return new BoundsVisibilityTest(rect);
  }

  
  private VisibilityTests(bool v)
  {
    visibility = v;
  }

  private class BoundsVisibilityTest : IVisibilityTest
  {
    /// <summary>
    /// Held by reference, so later changes to the rectangle are seen by later tests.
    /// </summary>
    private readonly zaldaNia.Canvas.Geometry.IRectangle rect;
    public BoundsVisibilityTest( zaldaNia.Canvas.Geometry.IRectangle aRect)
    {
      this.rect = aRect;
    }
    
    /// <summary>
    /// Tests whether the rectangle intersects with the supplied clip rectangle.
    /// </summary>
    /// <param name="clip">The clipping rectangle to test against.</param>
    /// <param name="ctx">The current ICanvasContext.</param>
    /// <returns>True, iff the clip intersects the rectangle.</returns>
    public bool IsVisible( RectD clip, ICanvasContext ctx ) {
      return clip.Intersects( RectD.FromRectangle( rect ) );
    }
  }
  
  /// <summary>Returns the constant visibility of this test. </summary>
  /// <param name="clip">the clipping rectangle to test against</param>
  /// <param name="ctx">the current <see cref="ICanvasContext" /></param>
  /// <returns>
  /// the constant visibility, regardless of the clip rectangle.
  /// </returns>
  public bool IsVisible(RectD clip, ICanvasContext ctx)
  {
    return visibility;
  }
}
}
