/*
 * Builds a fixed set of frozen WPF icon geometries once, in static field initializers, all placed
 * in a 20 by 20 coordinate box, and hands them out by enum value. GetGeometry maps each
 * GroupNodeStyleIconType to a glyph, and GetBackgroundGeometry maps each
 * GroupNodeStyleIconBackgroundShape to a background. Both return the same shared instances on
 * every call. The outlined backgrounds are made by cutting an inner shape out of the matching
 * solid one, so each solid field has to be initialized before its outline.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Graph.Styles;
using zaldaNia.GraphML;
using zaldaNia.Geometry;
using zaldaNia.Markup;
using zaldaNia.Markup.Platform;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Enumeration of several built-in icon shapes.
  /// </summary>
  public enum GroupNodeStyleIconType
  {
    /// <summary>
    /// A plus (+) symbol.
    /// </summary>
    Plus,
    /// <summary>
    /// A triangle that points upwards.
    /// </summary>
    TriangleUp,
    /// <summary>
    /// A triangle that points downwards.
    /// </summary>
    TriangleDown,
    /// <summary>
    /// A triangle that points left.
    /// </summary>
    TriangleLeft,
    /// <summary>
    /// A triangle that points right.
    /// </summary>
    TriangleRight,
    /// <summary>
    /// A minus (-) symbol.
    /// </summary>
    Minus,
    /// <summary>
    /// A chevron that points upwards.
    /// </summary>
    ChevronUp,
    /// <summary>
    /// A chevron that points downwards.
    /// </summary>
    ChevronDown,
    /// <summary>
    /// A chevron that points left.
    /// </summary>
    ChevronLeft,
    /// <summary>
    /// A chevron that points right.
    /// </summary>
    ChevronRight
  }

  /// <summary>
  /// Enumeration of several built-in icon background shapes.
  /// </summary>
  public enum GroupNodeStyleIconBackgroundShape
  {
    /// <summary>
    /// An rectangle icon background shape.
    /// </summary>
    SquareSolid,
    /// <summary>
    /// An unfilled rectangle icon background shape.
    /// </summary>
    Square,
    /// <summary>
    /// An unfilled circle icon background shape.
    /// </summary>
    Circle,
    /// <summary>
    /// A rounded rectangle icon background shape.
    /// </summary>
    RoundRectangleSolid,
    /// <summary>
    /// An unfilled rounded rectangle icon background shape.
    /// </summary>
    RoundRectangle,
    /// <summary>
    /// A filled circle icon background shape.
    /// </summary>
    CircleSolid
  }

  /// <summary>
  /// Every field holds one shared frozen geometry; frozen WPF Freezables cannot be changed and can
  /// be read from any thread, which is what lets every caller get the same instance.
  /// </summary>
  internal static class GroupNodeStyleIconGeometries
  {
    private readonly static Geometry chevronDown = CreateChevronDownGeometry();

    /// <summary>
    /// Six vertices form one closed, filled figure: the tip is at (13.2, 10) and the inner notch at
    /// (10.3, 10), so the band is 2.9 units wide along the midline. Each LineTo passes isStroked
    /// false, so a pen draws no outline on these segments and only the fill shows.
    /// </summary>
    private static Geometry CreateChevronDownGeometry() {
      StreamGeometry result = new StreamGeometry();
      using (StreamGeometryContext context = result.Open()) {
        context.BeginFigure(new Point(7.3, 13.1), true, true);      
        context.LineTo(new Point(10.3, 10), false, true);
        context.LineTo(new Point(7.3, 6.9), false, true);
        context.LineTo(new Point(8.7, 5.5), false, true);
        context.LineTo(new Point(13.2, 10), false, true);
        context.LineTo(new Point(8.7, 14.5), false, true);
      }
      // Freeze runs after the using block has closed the context, which is when the StreamGeometry
      // takes on the figure.
      result.Freeze();
      return result;
    }

    private readonly static Geometry arrowDown = CreateArrowDownGeometry();

    /// <summary>
    /// Three points give a filled triangle with a vertical base from (8, 5.5) to (8, 14.5) and its
    /// apex at (14, 10), centred on y = 10 like the other glyphs.
    /// </summary>
    private static Geometry CreateArrowDownGeometry() {
      StreamGeometry result = new StreamGeometry();
      using (StreamGeometryContext context = result.Open()) {
        context.BeginFigure(new Point(8, 5.5), true, true);
        context.LineTo(new Point(8, 14.5), false, true);
        context.LineTo(new Point(14, 10), false, true);
      }
      result.Freeze();
      return result;
    }
    private readonly static Geometry plus = CreatePlusGeometry();

    /// <summary>
    /// Twelve vertices trace a plus whose arms are 2 units thick (9 to 11) and run from 5 to 15, so
    /// it is centred on (10, 10).
    /// </summary>
    private static Geometry CreatePlusGeometry() {
      StreamGeometry result = new StreamGeometry();
      using (StreamGeometryContext context = result.Open()) {
        context.BeginFigure(new Point(11, 5), true, true);
        context.LineTo(new Point(9, 5), false, true);
        context.LineTo(new Point(9, 9), false, true);
        context.LineTo(new Point(5, 9), false, true);
        context.LineTo(new Point(5, 11), false, true);
        context.LineTo(new Point(9, 11), false, true);
        context.LineTo(new Point(9, 15), false, true);
        context.LineTo(new Point(11, 15), false, true);
        context.LineTo(new Point(11, 11), false, true);
        context.LineTo(new Point(15, 11), false, true);
        context.LineTo(new Point(15, 9), false, true);
        context.LineTo(new Point(11, 9), false, true);
      }
      result.Freeze();
      return result;
    }
    private readonly static Geometry minus = CreateMinusGeometry();

    private static Geometry CreateMinusGeometry() {
      // The bar from 5 to 15 by 9 to 11 is exactly the plus's horizontal arm, so switching between
      // the two keeps the same width and position.
      return (Geometry) new RectangleGeometry(new Rect(5, 9, 10, 2)).GetAsFrozen();
    }

    private readonly static Geometry squareSolid = CreateSquareSolidGeometry();

    private static Geometry CreateSquareSolidGeometry() {
      // Solid backgrounds fill the whole 20 by 20 box that the glyph coordinates are placed in.
      return (Geometry) new RectangleGeometry(new Rect(0, 0, 20, 20)).GetAsFrozen();
    }

    private readonly static Geometry roundRectangleSolid = CreateRoundRectangleSolidGeometry();

    private static Geometry CreateRoundRectangleSolidGeometry() {
      return (Geometry) new RectangleGeometry(new Rect(0, 0, 20, 20), 3, 3).GetAsFrozen();
    }

    private readonly static Geometry circleSolid = CreateCircleSolidGeometry();

    private static Geometry CreateCircleSolidGeometry() {
      return (Geometry) new EllipseGeometry(new Rect(0, 0, 20, 20)).GetAsFrozen();
    }

    private readonly static Geometry square = CreateSquareGeometry();

    private static Geometry CreateSquareGeometry() {
      CombinedGeometry result = new CombinedGeometry();
      result.GeometryCombineMode = GeometryCombineMode.Exclude;
      // Exclude keeps Geometry1 minus Geometry2, so removing the 16 by 16 square at (2, 2) leaves
      // a ring 2 units wide. Static initializers run in text order, so squareSolid must stay
      // declared above this field or it would still be null here.
      result.Geometry1 = squareSolid;
      result.Geometry2 = new RectangleGeometry(new Rect(2, 2, 16, 16));
      return (Geometry) result.GetAsFrozen();
    }

    private readonly static Geometry roundRectangle = CreateRoundRectangleGeometry();

    private static Geometry CreateRoundRectangleGeometry() {
      CombinedGeometry result = new CombinedGeometry();
      result.GeometryCombineMode = GeometryCombineMode.Exclude;
      result.Geometry1 = roundRectangleSolid;
      // Inner radius 1 is the outer radius 3 minus the 2-unit ring width, so the inner corners
      // stay concentric with the outer ones.
      result.Geometry2 = new RectangleGeometry(new Rect(2, 2, 16, 16), 1, 1);
      return (Geometry) result.GetAsFrozen();
    }

    private readonly static Geometry circle = CreateCircleGeometry();

    private static Geometry CreateCircleGeometry() {
      CombinedGeometry result = new CombinedGeometry();
      result.GeometryCombineMode = GeometryCombineMode.Exclude;
      result.Geometry1 = circleSolid;
      // A diameter-16 hole in the diameter-20 circle leaves the same 2-unit ring as the square
      // outlines.
      result.Geometry2 = new EllipseGeometry(new Rect(2, 2, 16, 16));
      return (Geometry) result.GetAsFrozen();
    }

    /// <summary>
    /// All four triangle values share one geometry, and so do all four chevron values, so the type
    /// alone gives no difference in direction here. An int cast to the enum outside its defined
    /// values falls through to null.
    /// </summary>
    internal static Geometry GetGeometry(GroupNodeStyleIconType type) {
      switch (type) {
        case GroupNodeStyleIconType.Plus:
          return plus;
        case GroupNodeStyleIconType.Minus:
          return minus;
        case GroupNodeStyleIconType.TriangleUp:
        case GroupNodeStyleIconType.TriangleDown:
        case GroupNodeStyleIconType.TriangleLeft:
        case GroupNodeStyleIconType.TriangleRight:
          return arrowDown;
        case GroupNodeStyleIconType.ChevronUp:
        case GroupNodeStyleIconType.ChevronDown:
        case GroupNodeStyleIconType.ChevronLeft:
        case GroupNodeStyleIconType.ChevronRight:
          return chevronDown;
      }

      return null;
    }

    /// <summary>
    /// Each defined shape has its own geometry. Undefined values return null, so callers must allow
    /// for no background.
    /// </summary>
    internal static Geometry GetBackgroundGeometry(GroupNodeStyleIconBackgroundShape shape) {
      switch (shape) {
        case GroupNodeStyleIconBackgroundShape.SquareSolid:
          return squareSolid;
        case GroupNodeStyleIconBackgroundShape.Square:
          return square;
        case GroupNodeStyleIconBackgroundShape.Circle:
          return circle;
        case GroupNodeStyleIconBackgroundShape.RoundRectangleSolid:
          return roundRectangleSolid;
        case GroupNodeStyleIconBackgroundShape.RoundRectangle:
          return roundRectangle;
        case GroupNodeStyleIconBackgroundShape.CircleSolid:
          return circleSolid;
      }
      return null;
    }
  }
}
