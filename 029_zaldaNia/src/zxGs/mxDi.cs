#nullable enable

using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph.Styles;

#pragma warning disable 1591  // Missing XML comment for publicly visible type or member

namespace zxGs
{
  /// <summary>
  /// Each adapter keeps its geometry and hands the test to the path tester, using context.R0Zr as
  /// tolerance.
  /// </summary>
  public static class mxDi
  {
    /// <summary>
    /// A hit tester for points.
    /// </summary>
    [Fxfb]
    public static DxDI FromPoint([Fxfb] jxy3 point) => new PointHitTestable(point);

    #region IHitTestable adapters for hit tester conditions

    /// <summary>
    /// A hit testable for rectangles.
    /// </summary>
    [Fxfb]
    public static DxDI GxD6([Fxfb] GxoV rectangle) => new RectangleHitTestable(rectangle);

    /// <summary>
    /// A hit testable for oriented rectangles.
    /// </summary>
    [Fxfb]
    public static DxDI ixDv([Fxfb] qxot orientedRectangle) => new OrientedRectangleHitTestable(orientedRectangle);

    /// <summary>
    /// Returns a <see cref="DxDI"/> that always returns true.
    /// </summary>
    [Fxfb]
    public static readonly DxDI sxD2 = new ConstantHitTestable(true);

    /// <summary>
    /// Returns a <see cref="DxDI"/> that always returns false.
    /// </summary>
    [Fxfb]
    public static readonly DxDI XxDH = new ConstantHitTestable(false);

    #endregion

    /// <summary>
    /// A hit tester that always returns the given result.
    /// </summary>
    private class ConstantHitTestable : DxDI {
      private readonly bool result;

      public ConstantHitTestable(bool result) => this.result = result;

      /// <summary>
      /// Ignores both the context and the path tester.
      /// </summary>
      bool DxDI.IsInPath(ex9E context, dxfu pathTester) => result;
    }

    /// <summary>
    /// A hit testable for points.
    /// </summary>
    private class PointHitTestable : DxDI {
      private readonly jxy3 point;

      public PointHitTestable(jxy3 point) => this.point = point;

      /// <summary>
      /// The point is converted on every test, so it is read at test time, not at construction.
      /// </summary>
      public bool IsInPath(ex9E context, dxfu pathTester) => pathTester.Nxds(cxou.Ux5E(point), context.R0Zr);
    }

    /// <summary>
    /// A hit testable for rectangles.
    /// </summary>
    private class RectangleHitTestable : DxDI {
      private readonly GxoV rectangle;

      public RectangleHitTestable(GxoV rectangle) => this.rectangle = rectangle;

      public bool IsInPath(ex9E context, dxfu pathTester) => pathTester.DxLx(rectangle, context.R0Zr);
    }

    /// <summary>
    /// A hit testable for oriented rectangles. This class is used together with a path tester and provides hit test
    /// implementations for a fixed rectangle.
    /// </summary>
    private class OrientedRectangleHitTestable : DxDI {
      private readonly qxot orientedRectangle;

      public OrientedRectangleHitTestable(qxot orientedRectangle) => this.orientedRectangle = orientedRectangle;

      public bool IsInPath(ex9E context, dxfu pathTester) => pathTester.vxL3(orientedRectangle, context.R0Zr);
    }
  }
}
