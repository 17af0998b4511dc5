/*
 * Converts a WPF shape into a NumberList of outline coordinates fitted into a target rectangle,
 * following the shape's Stretch, Margin and alignment properties. Rectangles and ellipses go
 * through the same three-stage sequence, written out separately for each type. First the drawn
 * width and height are worked out from the declared size and the stretch mode. Next an alignment
 * offset is computed inside the margin-reduced box. Last the outline is built at the origin and
 * moved with a single translation. Lines, polygons, polylines and paths keep their declared
 * points; their bounding box is measured, then a stretch-dependent scale and alignment
 * translations map it into the box.
 */
using System;
using System.Windows;
using Geometry = zaldaNia.Geometry;

namespace zxGs
{
    public sealed partial class NumberList : ICloneable
    {
        /// <summary>
        /// Creates an outline coordinate list for the given shape
        /// (<see cref="System.Windows.Shapes.Rectangle"/>,
        /// <see cref="System.Windows.Shapes.Ellipse"/>,
        /// <see cref="System.Windows.Shapes.Polygon"/>,
        /// <see cref="System.Windows.Shapes.Polyline"/>,
        /// <see cref="System.Windows.Shapes.Line"/> and
        /// <see cref="System.Windows.Shapes.Path"/>),
        /// placed into the given bounds according to the shape's stretch, margin and alignment.
        /// </summary>
        public static NumberList CreateScaledShapeCoordinateList(System.Windows.Shapes.Shape shape, Geometry.RectD bounds)
        {
            // A null shape returns a NumberList constructed with 0 instead of throwing.
            if (shape == null)
            {
                return new NumberList(0);
            }
            // The layout box is the bounds minus the margins. It is not clamped, so margins wider
            // than the bounds give a negative size. Example: bounds width 200 with Margin.Left 10
            // and Margin.Right 30 gives innerWidth 160.
            double innerWidth  = bounds.Width  - shape.Margin.Left - shape.Margin.Right;
            double innerHeight = bounds.Height - shape.Margin.Top  - shape.Margin.Bottom;
            // xTrans and yTrans collect the placement offset for rectangles and ellipses. They
            // start at the bounds corner; the margin is added later, in the fourth step.
            double xTrans = bounds.X;
            double yTrans = bounds.Y;
            var stretch = shape.Stretch;

            // Line, Polygon and Polyline append their outline to this list, while a Path replaces
            // it with a freshly parsed list.
            NumberList shapeOutline = new NumberList(16);
            if (shape is System.Windows.Shapes.Rectangle)
            {
                // first get widths and heights from attributes and stretch value
                System.Windows.Shapes.Rectangle rectShape = (shape as System.Windows.Shapes.Rectangle)!;
                // An unset WPF Width or Height is NaN, so every sizing block below tests IsNaN to
                // tell declared sizes from missing ones.
                double width  = rectShape.Width;
                double height = rectShape.Height;

                // With both sizes declared, Fill and UniformToFill keep them and None collapses
                // the shape to zero size. Uniform makes a square of the smaller side, so 80 by 50
                // becomes 50 by 50. Neither value is NaN afterwards, so the two following blocks
                // are skipped.
                if ((!double.IsNaN(width)) && (!double.IsNaN(height)))
                {
                    switch (stretch)
                    {
                        case System.Windows.Media.Stretch.Fill:
                            break;

                        case System.Windows.Media.Stretch.None:
                            width  = 0.0;
                            height = 0.0;
                            break;

                        case System.Windows.Media.Stretch.Uniform:
                            width  = Math.Min(width, height);
                            height = width;
                            break;

                        case System.Windows.Media.Stretch.UniformToFill:
                            break;

                        default:
                            // Stretch has four named values, so only a value outside them reaches
                            // this throw.
                            throw new InvalidOperationException("Unexpected stretch type: " + stretch.ToString());
                    }
                }

                // Width undeclared: Fill takes the full inner width only under Stretch alignment
                // and 0 otherwise. Uniform copies a declared height, or uses the smaller inner
                // side when neither is declared. UniformToFill sets both sides to innerWidth, so
                // the height block that follows is then skipped.
                if (double.IsNaN(width))
                {
                    switch (stretch)
                    {
                        case System.Windows.Media.Stretch.None:
                            width  = 0.0;
                            height = 0.0;
                            break;

                        case System.Windows.Media.Stretch.Fill:
                            if (rectShape.HorizontalAlignment == HorizontalAlignment.Stretch)
                            {
                                width = innerWidth;
                            }
                            else
                            {
                                width = 0.0;
                            }
                            break;

                        case System.Windows.Media.Stretch.Uniform:
                            width = double.IsNaN(height)
                                ? Math.Min(innerWidth, innerHeight)
                                : height;
                            break;

                        case System.Windows.Media.Stretch.UniformToFill:
                            width  = innerWidth;
                            height = innerWidth;
                            break;

                        default:
                            throw new InvalidOperationException("Unexpected stretch type: " + stretch.ToString());
                    }
                }

                // Reached only when height is still NaN, and the cases mirror the width block. For
                // Uniform with neither side declared, the width block has already taken the
                // smaller inner side and height copies it. Example: a 160 by 120 inner box gives a
                // 120 by 120 square.
                if (double.IsNaN(height))
                {
                    switch (stretch)
                    {
                        case System.Windows.Media.Stretch.None:
                            width  = 0.0;
                            height = 0.0;
                            break;

                        case System.Windows.Media.Stretch.Fill:
                            if (rectShape.VerticalAlignment == VerticalAlignment.Stretch)
                            {
                                height = innerHeight;
                            }
                            else
                            {
                                height = 0.0;
                            }
                            break;

                        case System.Windows.Media.Stretch.Uniform:
                            height = double.IsNaN(width)
                                ? Math.Min(innerWidth, innerHeight)
                                : width;
                            break;

                        case System.Windows.Media.Stretch.UniformToFill:
                            height = innerHeight;
                            width  = innerHeight;
                            break;

                        default:
                            throw new InvalidOperationException("Unexpected stretch type: " + stretch.ToString());
                    }
                }

                // second adjust shape if it is small
                if (width < innerWidth)
                {
                    switch (rectShape.HorizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // nothing to do
                            break;

                        case HorizontalAlignment.Center:
                            xTrans += (innerWidth - width) / 2.0;
                            break;

                        case HorizontalAlignment.Right:
                            xTrans += innerWidth - width;
                            break;

                        // Stretch alignment centers in only two cases. One is Fill with a declared
                        // Width. The other is Uniform with a declared Width smaller than the inner
                        // width, where the offset comes from the declared Width and not the
                        // resolved one.
                        case HorizontalAlignment.Stretch:
                            if (rectShape.Stretch == System.Windows.Media.Stretch.Fill && !double.IsNaN(rectShape.Width))
                            {
                                xTrans += (innerWidth - width) / 2.0;
                            }
                            else if (rectShape.Stretch == System.Windows.Media.Stretch.Uniform &&
                                     !double.IsNaN(rectShape.Width) && rectShape.Width < innerWidth)
                            {
                                xTrans += (innerWidth - rectShape.Width) / 2.0;
                            }

                            break;

                        default:
                            throw new InvalidOperationException("Unexpected horizontal alignment type: " + rectShape.HorizontalAlignment.ToString());
                    }
                }

                // UniformToFill under Stretch alignment is centered by this separate test, which
                // runs whether or not the check above passed. An undeclared Width is NaN, and any
                // comparison with NaN is false, so that case adds nothing.
                if (rectShape.Stretch == System.Windows.Media.Stretch.UniformToFill &&
                    rectShape.Width < innerWidth && rectShape.HorizontalAlignment == HorizontalAlignment.Stretch)
                {
                    xTrans += (innerWidth - rectShape.Width) / 2.0;
                }

                // Vertical placement follows the horizontal rules, with Top, Center and Bottom in
                // place of Left, Center and Right, and only when the shape is shorter than the
                // inner box.
                if (height < innerHeight)
                {
                    switch (rectShape.VerticalAlignment)
                    {
                        case VerticalAlignment.Top:
                            // nothing to do
                            break;

                        case VerticalAlignment.Center:
                            yTrans += (innerHeight - height) / 2.0;
                            break;

                        case VerticalAlignment.Bottom:
                            yTrans += innerHeight - height;
                            break;

                        case VerticalAlignment.Stretch:
                            if (rectShape.Stretch == System.Windows.Media.Stretch.Fill && !double.IsNaN(rectShape.Height))
                            {
                                yTrans += (innerHeight - height) / 2.0;
                            }
                            else if (rectShape.Stretch == System.Windows.Media.Stretch.Uniform && !double.IsNaN(rectShape.Height) && rectShape.Height < innerHeight)
                            {
                                yTrans += (innerHeight - rectShape.Height) / 2.0;
                            }

                            break;

                        default:
                            throw new InvalidOperationException("Unexpected vertical alignment type: " + rectShape.VerticalAlignment.ToString());
                    }
                }

                // The same UniformToFill centering as on the horizontal axis, based on the
                // declared Height and again skipped when Height is NaN.
                if (rectShape.Stretch == System.Windows.Media.Stretch.UniformToFill && rectShape.Height < innerHeight &&
                    rectShape.VerticalAlignment == VerticalAlignment.Stretch)
                {
                    yTrans += (innerHeight - rectShape.Height) / 2.0;
                }

                // If either corner radius is zero the corners are square. The outline runs from
                // (0,0) to (width,0), (width,height) and (0,height), then is closed.
                if ((rectShape.RadiusX == 0.0) || (rectShape.RadiusY == 0.0)) // rectangle without corners
                {
                    shapeOutline.Add (0.0, 0.0);
                    shapeOutline.LineTo(width, 0.0);
                    shapeOutline.LineTo(width, height);
                    shapeOutline.LineTo(0.0, height);
                    shapeOutline.Close();
                }
                else // rectangle with corners
                {
                    // Each radius is limited to half its side so opposite corner arcs cannot
                    // overlap. For example, width 100 with RadiusX 80 gives rx 50.
                    double rx = rectShape.RadiusX <= width / 2.0 ? rectShape.RadiusX : width / 2.0;
                    double ry = rectShape.RadiusY <= height / 2.0 ? rectShape.RadiusY : height / 2.0;

                    // 0.552284749830794 is 4/3·(√2−1), the usual control-point distance for
                    // approximating a quarter circle of radius 1 with one cubic Bézier. Scaling it
                    // separately by rx and ry gives elliptical corners.
                    double arcConst = 0.552284749830794 * rx;
                    double arcConst2 = 0.552284749830794 * ry;
                    // The outline starts just after the top-left corner at (rx,0) and goes
                    // clockwise on screen, where y grows downward. It covers the top edge,
                    // top-right arc, right edge, bottom-right arc, bottom edge, bottom-left arc,
                    // left edge, and a top-left arc ending at the start point.
                    shapeOutline.Add(rx, 0.0);
                    shapeOutline.LineTo(width - rx, 0.0);
                    shapeOutline.BezierTo(width - rx + arcConst, 0.0, width, ry - arcConst2, width, ry);
                    shapeOutline.LineTo(width, height - ry);
                    shapeOutline.BezierTo(width, height - ry + arcConst2, width - rx + arcConst, height, width - rx, height);
                    shapeOutline.LineTo(rx, height);
                    shapeOutline.BezierTo(rx - arcConst, height, 0.0, height - ry + arcConst2, 0.0, height - ry);
                    shapeOutline.LineTo(0.0, ry);
                    shapeOutline.BezierTo(0.0, ry - arcConst2, rx - arcConst, 0.0, rx, 0.0);
                    shapeOutline.Close();
                }
            }
            else if (shape is System.Windows.Shapes.Ellipse)
            {
                // The ellipse uses the same sizing and alignment rules as the rectangle; only its
                // outline differs.
                System.Windows.Shapes.Ellipse ellipseShape = (System.Windows.Shapes.Ellipse)shape;

                // first get widths and heights from attributes and stretch value
                double width  = ellipseShape.Width;
                double height = ellipseShape.Height;

                // Declared sizes: Fill and UniformToFill keep them, None gives zero size and
                // Uniform gives a square of the smaller side.
                if ((!double.IsNaN(width)) && (!double.IsNaN(height)))
                {
                    switch (stretch)
                    {
                        case System.Windows.Media.Stretch.Fill:
                            break;

                        case System.Windows.Media.Stretch.None:
                            width  = 0.0;
                            height = 0.0;
                            break;

                        case System.Windows.Media.Stretch.Uniform:
                            width  = Math.Min(width, height);
                            height = width;
                            break;

                        case System.Windows.Media.Stretch.UniformToFill:
                            break;

                        default:
                            throw new InvalidOperationException("Unexpected stretch type: " + stretch.ToString());
                    }
                }

                // Undeclared width, resolved with the same alignment-dependent and Uniform rules
                // as for the rectangle.
                if (double.IsNaN(width))
                {
                    switch (stretch)
                    {
                        case System.Windows.Media.Stretch.None:
                            width  = 0.0;
                            height = 0.0;
                            break;

                        case System.Windows.Media.Stretch.Fill:
                            if (ellipseShape.HorizontalAlignment == HorizontalAlignment.Stretch)
                            {
                                width = innerWidth;
                            }
                            else
                            {
                                width = 0.0;
                            }
                            break;

                        case System.Windows.Media.Stretch.Uniform:
                            width = double.IsNaN(height)
                                ? Math.Min(innerWidth, innerHeight)
                                : height;
                            break;

                        case System.Windows.Media.Stretch.UniformToFill:
                            width  = innerWidth;
                            height = innerWidth;
                            break;

                        default:
                            throw new InvalidOperationException("Unexpected stretch type: " + stretch.ToString());
                    }
                }

                if (double.IsNaN(height))
                {
                    switch (stretch)
                    {
                        case System.Windows.Media.Stretch.None:
                            width  = 0.0;
                            height = 0.0;
                            break;

                        case System.Windows.Media.Stretch.Fill:
                            if (ellipseShape.VerticalAlignment == VerticalAlignment.Stretch)
                            {
                                height = innerHeight;
                            }
                            else
                            {
                                height = 0.0;
                            }
                            break;

                        case System.Windows.Media.Stretch.Uniform:
                            height = double.IsNaN(width)
                                ? Math.Min(innerWidth, innerHeight)
                                : width;
                            break;

                        case System.Windows.Media.Stretch.UniformToFill:
                            height = innerHeight;
                            width  = innerHeight;
                            break;

                        default:
                            throw new InvalidOperationException("Unexpected stretch type: " + stretch.ToString());
                    }
                }

                // second adjust shape if it is small
                if (width < innerWidth)
                {
                    switch (ellipseShape.HorizontalAlignment)
                    {
                        case HorizontalAlignment.Left:
                            // nothing to do
                            break;

                        case HorizontalAlignment.Center:
                            xTrans += (innerWidth - width) / 2.0;
                            break;

                        case HorizontalAlignment.Right:
                            xTrans += innerWidth - width;
                            break;

                        case HorizontalAlignment.Stretch:
                            if (ellipseShape.Stretch == System.Windows.Media.Stretch.Fill && !double.IsNaN(ellipseShape.Width))
                            {
                                xTrans += (innerWidth - width) / 2.0;
                            }
                            else if (ellipseShape.Stretch == System.Windows.Media.Stretch.Uniform &&
                                     !double.IsNaN(ellipseShape.Width) && ellipseShape.Width < innerWidth)
                            {
                                xTrans += (innerWidth - ellipseShape.Width) / 2.0;
                            }

                            break;

                        default:
                            throw new InvalidOperationException("Unexpected horizontal aligment type: " + ellipseShape.HorizontalAlignment.ToString());
                    }
                }

                // UniformToFill centering by the declared Width; an undeclared Width is NaN and
                // fails the comparison.
                if (ellipseShape.Stretch == System.Windows.Media.Stretch.UniformToFill &&
                    ellipseShape.Width < innerWidth && ellipseShape.HorizontalAlignment == HorizontalAlignment.Stretch)
                {
                    xTrans += (innerWidth - ellipseShape.Width) / 2.0;
                }

                // Vertical offsets for a short ellipse, mirroring the horizontal ones.
                if (height < innerHeight)
                {
                    switch (ellipseShape.VerticalAlignment)
                    {
                        case VerticalAlignment.Top:
                            // nothing to do
                            break;

                        case VerticalAlignment.Center:
                            yTrans += (innerHeight - height) / 2.0;
                            break;

                        case VerticalAlignment.Bottom:
                            yTrans += innerHeight - height;
                            break;

                        case VerticalAlignment.Stretch:
                            if (ellipseShape.Stretch == System.Windows.Media.Stretch.Fill && !double.IsNaN(ellipseShape.Height))
                            {
                                yTrans += (innerHeight - height) / 2.0;
                            }
                            else if (ellipseShape.Stretch == System.Windows.Media.Stretch.Uniform && !double.IsNaN(ellipseShape.Height) && ellipseShape.Height < innerHeight)
                            {
                                yTrans += (innerHeight - ellipseShape.Height) / 2.0;
                            }

                            break;

                        default:
                            throw new InvalidOperationException("Unexpected vertical aligment type: " + ellipseShape.VerticalAlignment.ToString());
                    }
                }

                if (ellipseShape.Stretch == System.Windows.Media.Stretch.UniformToFill && ellipseShape.Height < innerHeight &&
                    ellipseShape.VerticalAlignment == VerticalAlignment.Stretch)
                {
                    yTrans += (innerHeight - ellipseShape.Height) / 2.0;
                }

                // third add ellipse at (0,0)
                double radiusX = width * 0.5;
                double cx = radiusX;
                double radiusY = height * 0.5;
                double cy = radiusY;
                double arcConstX = 0.552284749830794 * radiusX;
                double arcConstY = 0.552284749830794 * radiusY;

                // Four cubic Bézier quarter arcs using the same 0.552284749830794 factor run from
                // the bottom point to the left, top and right points and back to the bottom, and
                // the figure is then closed.
                shapeOutline.Add(cx, cy + radiusY);
                shapeOutline.BezierTo(cx - arcConstX, cy + radiusY, cx - radiusX, cy + arcConstY, cx - radiusX, cy);
                shapeOutline.BezierTo(cx - radiusX, cy - arcConstY, cx - arcConstX, cy - radiusY, cx, cy - radiusY);
                shapeOutline.BezierTo(cx + arcConstX, cy - radiusY, cx + radiusX, cy - arcConstY, cx + radiusX, cy);
                shapeOutline.BezierTo(cx + radiusX, cy + arcConstY, cx + arcConstX, cy + radiusY, cx, cy + radiusY);
                shapeOutline.Close();
            }

            // fourth adjust position of polygon
            double px;
            double py;
            // Rectangles and ellipses are moved by the alignment offset plus the top-left margin.
            // For example, bounds X 20, Margin.Left 10 and a Center offset of 50 give px 80. For
            // the other shape types the list is still empty here, so this translation moves
            // nothing.
            px = xTrans + shape.Margin.Left;
            py = yTrans + shape.Margin.Top;
            if ((px != 0.0) || (py != 0.0))
            {
                shapeOutline.Transform(new Matrix(1, 0, 0, 1, px, py));
            }

            // shape has adjusted polygon (only ellipse and rectangle) and only untransformed (0,0) points
            if (!((shape is System.Windows.Shapes.Rectangle) || (shape is System.Windows.Shapes.Ellipse)))
            {
                // compute transformation from untransfomed points of polygon to transformed positions
                Geometry.PointD point1 = new Geometry.PointD();
                Geometry.PointD point2 = new Geometry.PointD();

                // A line adds its two end points as a closed two-point figure. The corners take
                // the min and max of each coordinate separately, so (30,5) to (10,25) gives (10,5)
                // and (30,25).
                if (shape is System.Windows.Shapes.Line line)
                {
                    point1 = new Geometry.PointD(line.X1 < line.X2 ? line.X1 : line.X2,
                        line.Y1 < line.Y2 ? line.Y1 : line.Y2);
                    point2 = new Geometry.PointD(line.X1 > line.X2 ? line.X1 : line.X2,
                        line.Y1 > line.Y2 ? line.Y1 : line.Y2);

                    shapeOutline.Add(line.X1, line.Y1);
                    shapeOutline.LineTo(line.X2, line.Y2);
                    shapeOutline.Close();
                }
                else if (shape is System.Windows.Shapes.Polygon)
                {
                    // Min and max start from the first point, so negative coordinates are measured
                    // correctly. With no points they stay 0, both corners are (0,0), and the
                    // equality checks below then choose a scale of 1.
                    double minX = 0, maxX = 0, minY = 0, maxY = 0;
                    System.Windows.Shapes.Polygon myPolygon = (System.Windows.Shapes.Polygon)shape;
                    if (myPolygon.Points.Count > 0)
                    {
                        shapeOutline.Add((Geometry.PointD)myPolygon.Points[0]);
                        minX = maxX = myPolygon.Points[0].X;
                        minY = maxY = myPolygon.Points[0].Y;
                    }
                    // Each further point becomes a straight segment, and the running min and max
                    // are updated in the same pass.
                    for (int i = 1; i < myPolygon.Points.Count; i++)
                    {
                        shapeOutline.LineTo((Geometry.PointD)myPolygon.Points[i]);

                        if (myPolygon.Points[i].X < minX)
                        {
                            minX = myPolygon.Points[i].X;
                        }
                        if (myPolygon.Points[i].Y < minY)
                        {
                            minY = myPolygon.Points[i].Y;
                        }
                        if (myPolygon.Points[i].X > maxX)
                        {
                            maxX = myPolygon.Points[i].X;
                        }
                        if (myPolygon.Points[i].Y > maxY)
                        {
                            maxY = myPolygon.Points[i].Y;
                        }
                    }
                    shapeOutline.Close();
                    point1 = new Geometry.PointD(minX, minY);
                    point2 = new Geometry.PointD(maxX, maxY);
                }
                else if (shape is System.Windows.Shapes.Polyline)
                {
                    // Same single-pass scan as for the polygon, but the figure is left open
                    // instead of closed.
                    double minX = 0, maxX = 0, minY = 0, maxY = 0;
                    System.Windows.Shapes.Polyline myPolyline = (System.Windows.Shapes.Polyline)shape;
                    if (myPolyline.Points.Count > 0)
                    {
                        shapeOutline.Add((Geometry.PointD)myPolyline.Points[0]);
                        minX = maxX = myPolyline.Points[0].X;
                        minY = maxY = myPolyline.Points[0].Y;
                    }
                    for (int i = 1; i < myPolyline.Points.Count; i++)
                    {
                        shapeOutline.LineTo((Geometry.PointD)myPolyline.Points[i]);

                        if (myPolyline.Points[i].X < minX)
                        {
                            minX = myPolyline.Points[i].X;
                        }
                        if (myPolyline.Points[i].Y < minY)
                        {
                            minY = myPolyline.Points[i].Y;
                        }
                        if (myPolyline.Points[i].X > maxX)
                        {
                            maxX = myPolyline.Points[i].X;
                        }
                        if (myPolyline.Points[i].Y > maxY)
                        {
                            maxY = myPolyline.Points[i].Y;
                        }
                    }
                    point1 = new Geometry.PointD(minX, minY);
                    point2 = new Geometry.PointD(maxX, maxY);
                }
                else if (shape is System.Windows.Shapes.Path)
                {
                    // For a path, the list that ParseOutlineString returns from the Data geometry
                    // replaces the list built so far. Its GetOutlineBoundingBox result supplies
                    // the two corners.
                    shapeOutline = NumberList.ParseOutlineString(((System.Windows.Shapes.Path)shape).Data);
                    Geometry.RectD bb = shapeOutline.GetOutlineBoundingBox(1.0);
                    point1 = bb.TopLeft;
                    point2 = bb.BottomRight;
                }

                // compute scale values from untransformed point1-point2 bounding box to transformed bounds
                double width2  = point2.X - point1.X;
                double height2 = point2.Y - point1.Y;
                innerWidth  = bounds.Width  - shape.Margin.Left - shape.Margin.Right;
                innerHeight = bounds.Height - shape.Margin.Top  - shape.Margin.Bottom;

                switch (shape.Stretch)
                {
                    // Uniform scales both axes by the smaller fit ratio and moves point1 to the
                    // inner box corner. Example: corners (10,20) and (50,100) give a 40 by 80 box;
                    // in a 160 by 120 inner box sx is 4 and sy is 1.5. The scale is therefore 1.5,
                    // the size 60 by 120, and the x offset is −15 + bounds.X + Margin.Left.
                    case System.Windows.Media.Stretch.Uniform:
                        {
                            // A zero extent on one axis, as with a horizontal line, would divide
                            // by zero, so that axis uses a ratio of 1.
                            double sx = point2.X == point1.X ? 1.0 : innerWidth / width2;
                            double sy = point2.Y == point1.Y ? 1.0 : innerHeight / height2;
                            double scale = Math.Min(sx, sy);
                            width2  *= scale;
                            height2 *= scale;
                            shapeOutline.Transform(new Matrix(scale, 0, 0, scale,
                                -point1.X * scale + bounds.X + shape.Margin.Left,
                                -point1.Y * scale + bounds.Y + shape.Margin.Top));
                            break;
                        }
                    // None keeps the points unscaled and shifts them only by the bounds corner and
                    // margin, so point1 is not moved to the box corner. width2 and height2 become
                    // point2.X and point2.Y, the extent measured from the origin, which alignment
                    // then uses.
                    case System.Windows.Media.Stretch.None:
                    {
                        shapeOutline.Transform(new Matrix(1, 0, 0, 1,
                            bounds.X + shape.Margin.Left,
                            bounds.Y + shape.Margin.Top));
                        width2  += point1.X;
                        height2 += point1.Y;
                        break;
                    }

                    // Fill scales each axis on its own so the bounding box fills the inner box
                    // exactly. A zero-extent axis is the exception and keeps a scale of 1.
                    case System.Windows.Media.Stretch.Fill:
                    {
                        double sx = point2.X == point1.X ? 1.0 : innerWidth / width2;
                        double sy = point2.Y == point1.Y ? 1.0 : innerHeight / height2;
                        width2  *= sx;
                        height2 *= sy;
                        shapeOutline.Transform(new Matrix(sx, 0, 0, sy,
                            -point1.X * sx + bounds.X + shape.Margin.Left,
                            -point1.Y * sy + bounds.Y + shape.Margin.Top));
                        break;
                    }

                    // UniformToFill takes the larger ratio, so the shape covers the inner box on
                    // both axes and may overflow one of them. With the Uniform example's numbers
                    // the scale is 4, giving 160 by 320.
                    case System.Windows.Media.Stretch.UniformToFill:
                    {
                        double sx = point2.X == point1.X ? 1.0 : innerWidth / width2;
                        double sy = point2.Y == point1.Y ? 1.0 : innerHeight / height2;
                        double scale = Math.Max(sx, sy);
                        width2  *= scale;
                        height2 *= scale;
                        shapeOutline.Transform(new Matrix(scale, 0, 0, scale,
                            -point1.X * scale + bounds.X + shape.Margin.Left,
                            -point1.Y * scale + bounds.Y + shape.Margin.Top));
                        break;
                    }

                    default:
                    {
                        throw new InvalidOperationException("Unexpected stretch type: " +
                                                            shape.Stretch.ToString());
                    }
                }

                // Alignment runs after scaling and adds the leftover space. Stretch alignment
                // centers only a Uniform shape: in the Uniform example, (160 − 60) / 2 = 50 is
                // added to x. Under Fill with a nonzero extent, width2 equals innerWidth, so
                // Center and Right add nothing.
                switch (shape.HorizontalAlignment)
                {
                    case HorizontalAlignment.Stretch:
                    {
                        if (shape.Stretch == System.Windows.Media.Stretch.Uniform)
                        {
                            shapeOutline.Transform(new Matrix(1, 0, 0, 1,
                                (innerWidth - width2) / 2.0, 0.0));
                        }
                        break;
                    }

                    case HorizontalAlignment.Left:
                    {
                        // nothing to do
                        break;
                    }

                    case HorizontalAlignment.Center:
                    {
                        shapeOutline.Transform(new Matrix(1, 0, 0, 1, (innerWidth - width2) / 2.0, 0.0));
                        break;
                    }

                    // Right alignment puts the shape against the right inner edge. A shape wider
                    // than the inner box gets a negative offset and extends past the left side.
                    case HorizontalAlignment.Right:
                    {
                        shapeOutline.Transform(new Matrix(1, 0, 0, 1, innerWidth - width2, 0.0));
                        break;
                    }

                    default:
                    {
                        throw new InvalidOperationException("Unexpected horizontal alignment type: " + shape.HorizontalAlignment.ToString());
                    }
                }

                // Vertical alignment mirrors the horizontal rules: Top adds nothing, Center adds
                // half the leftover height and Bottom all of it.
                switch (shape.VerticalAlignment)
                {
                    case VerticalAlignment.Stretch:
                    {
                        if (shape.Stretch == System.Windows.Media.Stretch.Uniform)
                        {
                            shapeOutline.Transform(new Matrix(1, 0, 0, 1, 0.0,
                                (innerHeight - height2) / 2.0));
                        }
                        break;
                    }

                    case VerticalAlignment.Top:
                    {
                        // nothing to do
                        break;
                    }

                    case VerticalAlignment.Center:
                    {
                        shapeOutline.Transform(new Matrix(1, 0, 0, 1, 0.0, (innerHeight - height2) / 2.0));
                        break;
                    }

                    case VerticalAlignment.Bottom:
                    {
                        shapeOutline.Transform(new Matrix(1, 0, 0, 1, 0.0, innerHeight - height2));
                        break;
                    }

                    default:
                    {
                        throw new InvalidOperationException("Unexpected vertical alignment type: " + shape.VerticalAlignment.ToString());
                    }
                }
            }
            // Rectangles and ellipses arrive here already moved in the fourth step, and the other
            // shapes after scaling and alignment.
            return shapeOutline;
        }
    }
}
