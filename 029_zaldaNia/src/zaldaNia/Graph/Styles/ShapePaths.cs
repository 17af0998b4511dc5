/*
 * Builds reusable node outline paths, most in the unit box from (0, 0) to (1, 1), plus factories
 * that place an outline in any rectangle shrunk by an inset. The static constructor fills the
 * shared read-only paths once, and its order matters: octagonCornerRatio comes before the octagon,
 * and each star before its normalized copy. Most factories are thin wrappers that pass a fixed
 * ratio and side flags to CreateQuadrilateral or CreateBeveledRectangle. The rounded outlines go
 * through CreateInsetRoundRectangle, which falls back to a plain rectangle once the inset uses up
 * the radius.
 */
using System;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Provides predefined unit-sized shape paths and factory methods for shape outlines.
  /// </summary>
  internal static partial class ShapePaths
  {
    /// <summary>
    /// 1 / (2 + √2) ≈ 0.293 is the share of a unit side that a 45° cut takes off each end when all
    /// eight octagon edges are equal: the middle 1 − 2·0.293 = 0.414 equals the cut length
    /// 0.293·√2.
    /// </summary>
    private static readonly double octagonCornerRatio;
    /// <summary>
    /// Readonly stops reassignment but not mutation, so changing one of these shared paths changes
    /// it for every later user.
    /// </summary>
    internal static readonly GeneralPath Triangle;
    internal static readonly GeneralPath TriangleDown;
    internal static readonly GeneralPath Star5;
    internal static readonly GeneralPath Star5Up;
    internal static readonly GeneralPath Star6;
    internal static readonly GeneralPath Star8;
    internal static readonly GeneralPath Parallelogram;
    internal static readonly GeneralPath InverseParallelogram;
    internal static readonly GeneralPath InvertedTrapezoid;
    internal static readonly GeneralPath Trapezoid;
    internal static readonly GeneralPath NotchedArrowRight;
    internal static readonly GeneralPath NotchedArrowLeft;
    internal static readonly GeneralPath BulgedRectangle;
    internal static readonly GeneralPath Octagon;
    internal static readonly GeneralPath Hexagon;
    internal static readonly GeneralPath VerticalHexagon;
    internal static readonly GeneralPath Diamond;
    /// <summary>
    /// Star copies rescaled by CreateFromPath so that their bounds run exactly from 0 to 1 in both
    /// directions; the aspect ratio it computes is dropped.
    /// </summary>
    internal static readonly GeneralPath NormalizedStar5;
    internal static readonly GeneralPath NormalizedStar5Up;
    internal static readonly GeneralPath NormalizedStar6;

    static ShapePaths() {
      // Assigned first because CreateOctagon below reads it; if it were moved after that call, the
      // octagon would be built with ratio 0.
      octagonCornerRatio = 1 / (2 + Math.Sqrt(2));
      Triangle = CreateTriangle(0, 0, 1, 1, 0);
      TriangleDown = CreateTriangleDown(0, 0, 1, 1, 0);
      Star5 = CreateStar(5, 0);
      // Differs from Star5 only in the second argument, π instead of 0.
      Star5Up = CreateStar(5, Math.PI);
      Star6 = CreateStar(6, 0);
      Star8 = CreateStar(8, 0);
      // CreateFromPath throws ArgumentException when a star's bounds are not positive and finite,
      // which would fail this whole type initializer.
      NormalizedStar5 = GeneralPathNodeStyle.CreateFromPath(Star5).Path;
      NormalizedStar5Up = GeneralPathNodeStyle.CreateFromPath(Star5Up).Path;
      NormalizedStar6 = GeneralPathNodeStyle.CreateFromPath(Star6).Path;
      Parallelogram = CreateParallelogram(0, 0, 1, 1, 0);
      InverseParallelogram = CreateInverseParallelogram(0, 0, 1, 1, 0);
      InvertedTrapezoid = CreateInvertedTrapezoid(0, 0, 1, 1, 0);
      Trapezoid = CreateTrapezoid(0, 0, 1, 1, 0);
      Octagon = CreateOctagon(0, 0, 1, 1, 0);
      Hexagon = CreateHexagon(0, 0, 1, 1, 0);
      VerticalHexagon = CreateVerticalHexagon(0, 0, 1, 1, 0);
      Diamond = CreateDiamond(0, 0, 1, 1, 0);

      // Right arrow: the tip is at (1, 0.5) and the notch cuts 0.1 into the left edge at (0.1,
      // 0.5).
      var arrowRight = new GeneralPath(6);
      arrowRight.MoveTo(0, 0);
      arrowRight.LineTo(0.9, 0);
      arrowRight.LineTo(1, 0.5);
      arrowRight.LineTo(0.9, 1);
      arrowRight.LineTo(0, 1);
      arrowRight.LineTo(0.1, 0.5);
      arrowRight.Close();
      NotchedArrowRight = arrowRight;

      // Mirror of the right arrow across x = 0.5, with each x replaced by 1 − x.
      var arrowLeft = new GeneralPath(6);
      arrowLeft.MoveTo(0.1, 0);
      arrowLeft.LineTo(1, 0);
      arrowLeft.LineTo(0.9, 0.5);
      arrowLeft.LineTo(1, 1);
      arrowLeft.LineTo(0.1, 1);
      arrowLeft.LineTo(0, 0.5);
      arrowLeft.Close();
      NotchedArrowLeft = arrowLeft;

      var bulged = new GeneralPath(6);
      // A quadratic curve at t = 0.5 lies at 0.25·start + 0.5·control + 0.25·end, so the top edge
      // reaches 0.05 − 0.1 + 0.05 = 0 at x = 0.5 and the bottom edge reaches 1, keeping the bulges
      // inside the unit box.
      bulged.MoveTo(0, 0.2);
      bulged.QuadTo(0.5, -0.2, 1, 0.2);
      bulged.LineTo(1, 0.8);
      bulged.QuadTo(0.5, 1.2, 0, 0.8);
      bulged.Close();
      BulgedRectangle = bulged;
    }

    internal static GeneralPath CreateTriangleDown(double x = 0, double y = 0, double width = 1, double height = 1, double inset = 0) {
      return CreateQuadrilateral(0.5, false, false, true, true, x, y, width, height, inset);
    }

    internal static GeneralPath CreateTriangle(double x = 0, double y = 0, double width = 1, double height = 1, double inset = 0) {
      // Same flags as CreateTrapezoid; only the ratio differs, 0.5 here against 0.2 there.
      return CreateQuadrilateral(0.5, true, true, false, false, x, y, width, height, inset);
    }

    internal static GeneralPath CreateParallelogram(double x = 0, double y = 0, double width = 1, double height = 1, double inset = 0) {
      return CreateQuadrilateral(0.2, true, false, true, false, x, y, width, height, inset);
    }

    internal static GeneralPath CreateInverseParallelogram(double x = 0, double y = 0, double width = 1, double height = 1, double inset = 0) {
      // The four flags are those of CreateParallelogram negated; CreateInvertedTrapezoid negates
      // CreateTrapezoid's in the same way.
      return CreateQuadrilateral(0.2, false, true, false, true, x, y, width, height, inset);
    }

    internal static GeneralPath CreateInvertedTrapezoid(double x = 0, double y = 0, double width = 1, double height = 1, double inset = 0) {
      return CreateQuadrilateral(0.2, false, false, true, true, x, y, width, height, inset);
    }

    internal static GeneralPath CreateTrapezoid(double x = 0, double y = 0, double width = 1, double height = 1, double inset = 0) {
      return CreateQuadrilateral(0.2, true, true, false, false, x, y, width, height, inset);
    }

    internal static GeneralPath CreateOctagon(double x = 0, double y = 0, double width = 1, double height = 1, double inset = 0) {
      return CreateBeveledRectangle(octagonCornerRatio, octagonCornerRatio, x, y, width, height, inset);
    }

    internal static GeneralPath CreateHexagon(double x = 0, double y = 0, double width = 1, double height = 1, double inset = 0) {
      // The hexagon and the vertical hexagon swap the two ratios; the diamond uses 0.5 for both.
      return CreateBeveledRectangle(0.25, 0.5, x, y, width, height, inset);
    }

    internal static GeneralPath CreateVerticalHexagon(double x = 0, double y = 0, double width = 1, double height = 1, double inset = 0) {
      return CreateBeveledRectangle(0.5, 0.25, x, y, width, height, inset);
    }

    internal static GeneralPath CreateElongatedHexagon(double x = 0, double y = 0, double width = 1, double height = 1, double inset = 0) {
      // The cut comes from the shorter side before any inset. For 100 by 40, cut = 20, giving
      // ratios 0.2 and 0.5.
      double cut = Math.Min(width, height) * 0.5;
      double horizontalRatio = cut / width;
      double verticalRatio = cut / height;
      return CreateBeveledRectangle(horizontalRatio, verticalRatio, x, y, width, height, inset);
    }

    internal static GeneralPath CreateDiamond(double x = 0, double y = 0, double width = 1, double height = 1, double inset = 0) {
      return CreateBeveledRectangle(0.5, 0.5, x, y, width, height, inset);
    }

    internal static GeneralPath CreateStadium(double x, double y, double width, double height, double inset) {
      // The radius is half the shorter side, for example 20 for 100 by 40.
      return CreateInsetRoundRectangle(Math.Min(width, height) * 0.5, x, y, width, height, inset);
    }

    internal static GeneralPath CreateRoundRectangle(double radius, double x, double y, double width, double height, double inset) {
      return CreateInsetRoundRectangle(radius, x, y, width, height, inset);
    }

    internal static GeneralPath CreateInsetRoundRectangle(double radius, double x, double y, double width, double height, double inset) {
      // Box and radius shrink by the same inset so the corners stay concentric: radius 10 and
      // inset 3 on (0, 0, 50, 30) give (3, 3, 44, 24) with radius 7.
      x += inset;
      y += inset;
      width -= 2 * inset;
      height -= 2 * inset;
      radius -= inset;
      // Once the inset reaches the radius (radius 3 and inset 4 give −1), no rounding is left, so
      // a plain rectangle replaces the round one.
      if (radius <= 0) {
        return CreateRectangle(x, y, width, height);
      }
      return GeneralPath.CreateRoundRectangle(x, y, width, height, radius);
    }

    private static GeneralPath CreateRectangle(double x, double y, double width, double height) {
      // Corners run top-left, top-right, bottom-right, bottom-left, then the path closes back to
      // the start.
      double right = x + width;
      double bottom = y + height;
      var result = new GeneralPath(4);
      result.MoveTo(x, y);
      result.LineTo(right, y);
      result.LineTo(right, bottom);
      result.LineTo(x, bottom);
      result.Close();
      return result;
    }

    public static GeneralPath CreateRectanglePath(double x, double y, double width, double height, double inset) {
      var result = new GeneralPath(16);
      // Applies the inset as the other factories do: x and y move in by inset, and width and
      // height shrink by twice the inset.
      result.AppendRectangle(new RectD(x + inset, y + inset, width - 2 * inset, height - 2 * inset), false);
      return result;
    }
  }
}
