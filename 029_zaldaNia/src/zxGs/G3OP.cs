/*
 * Extension helpers for oriented rectangles given by an anchor, a size and an up vector. The up
 * vector runs from the anchor to the top-left corner (anchor + up * height), and the width runs
 * along (-upY, upX). For the common up vector (0, -1) the anchor is therefore the bottom-left
 * corner of an axis-aligned box. s3O3 and W3Oe are inverses: they set and read the centre without
 * changing size or up vector. W3Oe, S3Oc and N3Ob treat a negative width or height as an empty
 * rectangle.
 */
namespace zxGs;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using zaldaNia.Geometry;

public static class G3OP {
  public static PointD v3OE([Fxfb] this qxot rectangle) {
    return new PointD(rectangle.UpX, rectangle.UpY);
  }

  public static bool S3Oc([Fxfb] this qxot rectangle,
                          PointD point,
                          double epsilon) {
    double upX = rectangle.UpX;
    double upY = rectangle.UpY;
    // Unrotated fast path: the box spans from AnchorY - Height down to AnchorY.
    if (upX == 0.0) {
      if (upY == -1.0) {
        return
            mxor.
                sxoX
                    (rectangle.AnchorX,
                     rectangle.AnchorY - rectangle.Height,
                     rectangle.Width,
                     rectangle.Height,
                     point.X,
                     point.Y,
                     epsilon);
      }
    }
    double anchorX = rectangle.AnchorX;
    double anchorY = rectangle.AnchorY;
    double width = rectangle.Width;
    double height = rectangle.Height;
    if (width < 0.0) {
      return false;
    }
    if (height < 0.0) {
      return false;
    }
    double dx = point.X - anchorX;
    double dy = point.Y - anchorY;
    // Cheap rejection: with a unit up vector every corner lies within width + height of the
    // anchor, so a point farther than that plus epsilon on either axis cannot be inside.
    double extent = width + height + epsilon;
    if (dx < -extent) {
      return false;
    }
    if (dx > extent) {
      return false;
    }
    if (dy < -extent) {
      return false;
    }
    if (dy > extent) {
      return false;
    }
    // Projects the offset onto the width direction and the up direction. Example: up (0, -1) and
    // offset (5, -3) give localX 5 and localY 3, which are then tested against the box (0, 0,
    // width, height).
    double localX = dx * -upY + dy * upX;
    double localY = dx * upX + dy * upY;
    return mxor
        .sxoX(0.0,
              0.0,
              width,
              height,
              localX,
              localY,
              epsilon);
  }

  [Fxfb]
  public static HxlH x3Ow([Fxfb] this qxot rectangle) {
    double upY = rectangle.UpY;
    double upX = rectangle.UpX;
    double height = rectangle.Height;
    // For up (0, -1) this yields (1, 0, 0, 1, AnchorX, AnchorY - height): the width direction, the
    // downward direction, then the top-left corner.
    return
        new HxlH(-upY,
                 upX,
                 -upX,
                 -upY,
                 rectangle.AnchorX + height * upX,
                 rectangle.AnchorY + height * upY);
  }

  public static void K3Ox([Fxfb] this Q3OG rectangle,
                          PointD up) {
    rectangle.P0LQ(up.X,
                   up.Y);
  }

  public static void s3O3([Fxfb] this Q3OG rectangle,
                          PointD center) {
    double centerX = center.X;
    double centerY = center.Y;
    double upX = rectangle.UpX;
    double upY = rectangle.UpY;
    double halfHeight = rectangle.Height * 0.5;
    double halfWidth = rectangle.Width * 0.5;
    // Example: up (0, -1), width 10, height 4 and centre (0, 0) give anchor (-5, 2). W3Oe maps
    // that anchor back to (0, 0).
    rectangle.AnchorX =
        centerX - upX * halfHeight + upY * halfWidth;
    rectangle.AnchorY =
        centerY - upY * halfHeight - upX * halfWidth;
  }

  public static void d3OV([Fxfb] this Q3OG rectangle,
                          PointD anchor) {
    rectangle.AnchorX = anchor.X;
    rectangle.AnchorY = anchor.Y;
  }

  public static PointD J3Og([Fxfb] this qxot rectangle) {
    return
        new PointD(rectangle.AnchorX,
                   rectangle.AnchorY);
  }

  /// <summary>
  /// The top-left corner is the anchor moved height units along the up vector.
  /// </summary>
  public static PointD k3OS([Fxfb] this qxot rectangle) {
    double anchorX = rectangle.AnchorX;
    double anchorY = rectangle.AnchorY;
    double height = rectangle.Height;
    return
        new PointD(anchorX + rectangle.UpX * height,
                   anchorY + rectangle.UpY * height);
  }

  public static SizeD N3O0([Fxfb] this qxot rectangle) {
    return
        new SizeD(rectangle.Width,
                  rectangle.Height);
  }

  public static PointD W3Oe([Fxfb] this qxot rectangle) {
    double anchorX = rectangle.AnchorX;
    double anchorY = rectangle.AnchorY;
    // A negative size returns the anchor itself, and an infinite size returns a NaN point.
    if (rectangle.Width < 0.0) {
      return new PointD(anchorX,
                        anchorY);
    }
    if (rectangle.Height < 0.0) {
      return new PointD(anchorX,
                        anchorY);
    }
    if (double.IsInfinity(rectangle.Width) ||
        double.IsInfinity(rectangle.Height)) {
      return new PointD(Double.NaN,
                        Double.NaN);
    }
    double upX = rectangle.UpX;
    double upY = rectangle.UpY;
    double halfHeight = rectangle.Height * 0.5;
    double halfWidth = rectangle.Width * 0.5;
    double centerX = anchorX + upX * halfHeight - upY * halfWidth;
    double centerY = anchorY + upY * halfHeight + upX * halfWidth;
    return
        new PointD(centerX,
                   centerY);
  }

  public static bool R3OM([Fxfb] this qxot rectangle,
                          PointD point,
                          double epsilon) {
    return rectangle.S3Oc(point,
                          epsilon);
  }

  /// <summary>
  /// Uses exact comparisons, so an up vector with a rounding residue counts as not axis-aligned.
  /// For example, Math.Cos(Math.PI / 2) is not exactly 0.
  /// </summary>
  internal static bool i3OB([Fxfb] this qxot rectangle) {
    double upX = rectangle.UpX;
    double upY = rectangle.UpY;

    // up vector points straight up or down
    if (upX == 0.0) {
      if (upY == 1.0) {
        return true;
      }

      if (upY == -1.0) {
        return true;
      }
    }

    // up vector points straight left or right
    if (upY == 0.0) {
      if (upX == 1.0) {
        return true;
      }

      if (upX == -1.0) {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Returns the axis-aligned bounds of the four corners, or RectD.Empty for a negative size. The
  /// corner names match the up vector (0, -1).
  /// </summary>
  public static RectD N3Ob([Fxfb] this qxot rectangle) {
    double width = rectangle.Width;
    double height = rectangle.Height;
    if (width < 0.0 ||
        height < 0.0) {
      return RectD.Empty;
    }
    double anchorX = rectangle.AnchorX;
    double anchorY = rectangle.AnchorY;
    double upX = rectangle.UpX;
    double upY = rectangle.UpY;
    double topLeftX = anchorX + upX * height;
    double topLeftY = anchorY + upY * height;
    double bottomRightX = anchorX - upY * width;
    double bottomRightY = anchorY + upX * width;
    double topRightX = anchorX + upX * height - upY * width;
    double topRightY = anchorY + upY * height + upX * width;
    double minX = Math.Min(Math.Min(anchorX,
                                    topLeftX),
                           Math.Min(bottomRightX,
                                    topRightX));
    double maxX = Math.Max(Math.Max(anchorX,
                                    topLeftX),
                           Math.Max(bottomRightX,
                                    topRightX));
    double minY = Math.Min(Math.Min(anchorY,
                                    topLeftY),
                           Math.Min(bottomRightY,
                                    topRightY));
    double maxY = Math.Max(Math.Max(anchorY,
                                    topLeftY),
                           Math.Max(bottomRightY,
                                    topRightY));
    return
        new RectD(minX,
                  minY,
                  maxX - minX,
                  maxY - minY);
  }

  [Fxfb]
  public static m3lT F3OR([Fxfb] this qxot orientedRectangle,
                          InsetsD insets) {
    // Only the new m3lT is changed. The anchor moves back by Left along the width direction and by
    // Bottom against the up vector. Example: up (0, -1), anchor (0, 0) and insets of 2 give anchor
    // (-2, 2), so the box grows on every side. Negative insets, such as those CalculateLayout in
    // D3qH passes when B0Zl is below 1, shrink it.
    m3lT result = new m3lT(orientedRectangle);
    result.AnchorX +=
        insets.Left * orientedRectangle.UpY -
        insets.Bottom * orientedRectangle.UpX;
    result.AnchorY +=
        -insets.Left * orientedRectangle.UpX -
        insets.Bottom * orientedRectangle.UpY;
    result.Width += insets.HorizontalInsets;
    result.Height += insets.VerticalInsets;
    return result;
  }
}
