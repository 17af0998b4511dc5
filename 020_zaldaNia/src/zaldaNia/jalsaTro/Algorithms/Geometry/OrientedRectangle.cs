using System;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
	/// <summary>
	/// Oriented rectangle with arbitrary rotation angle.
	/// </summary>
	public class OrientedRectangle : IBoundingBoxProvider
	{
		/// <summary>
		/// Cohen-Sutherland out codes: one bit per side of the clip rectangle, so a point outside a
		/// corner has two bits set.
		/// </summary>
		private const sbyte OutCodeLeft = 1;
		private const sbyte OutCodeRight = 2;
		private const sbyte OutCodeTop = 4;
		private const sbyte OutCodeBottom = 8;
		private double anchorX;
		private double anchorY;
		private double upX;
		private double upY;
		private double width;

		private double height;
		
		/// <summary>
		/// Instantiates a new <see cref="OrientedRectangle"/>
		/// with anchor at bottom left, <see cref="Width"/> and <see cref="Height"/> via width and height of
		/// passed axis-parallel rectangle, and up vector preset to default.
		/// </summary>
		public OrientedRectangle(RectangleD rect) : this(rect.originX, rect.originY + rect.HeightValue, rect.WidthValue, rect.HeightValue)
		{
		}

		/// <summary>
		/// Instantiates a new <see cref="OrientedRectangle"/> by copying the state of the passed rectangle.
		/// </summary>
		public OrientedRectangle(OrientedRectangle rect) : this(rect.AnchorX, rect.AnchorY, rect.Width, rect.Height)
		{
			upX = rect.UpX;
			upY = rect.UpY;
		}
		
		/// <summary>
		/// Instantiates a new <see cref="OrientedRectangle"/>
		/// by copying the position and dimension of the parameters
		/// and setting up vector preset to default.
		/// </summary>
		public OrientedRectangle(Point2D anchor, Dimension2D size)
			: this(anchor.XValue, anchor.YValue, size.WidthValue, size.HeightValue)
		{
		}

		/// <summary>
		/// Instantiates a new <see cref="OrientedRectangle"/>
		/// by copying the position and dimension of the parameters.
		/// </summary>
		public OrientedRectangle(Point2D position, Dimension2D size, Vector2D upVector)
			: this(position.XValue, position.YValue, size.WidthValue, size.HeightValue, upVector.X, upVector.Y)
		{
		}

		/// <summary>
		/// Instantiates a new <see cref="OrientedRectangle"/>
		/// with given position and dimension and preset up vector resembling to an unrotated rectangle.
		/// </summary>
		public OrientedRectangle(double anchorX, double anchorY, double width, double height)
		{
			this.anchorX = anchorX;
			this.anchorY = anchorY;
			this.width = width;
			this.height = height;
			// The default up vector (0,-1) points towards smaller y; IsUpperLeft and the fast
			// axis-parallel branches depend on exactly these values.
			upX = 0;
			upY = -1;
		}

		/// <summary>
		/// Instantiates a new <see cref="OrientedRectangle"/>
		/// with given position, dimension and up vector.
		/// </summary>
		public OrientedRectangle(double anchorX, double anchorY, double width, double height, double upX, double upY)
			: this(anchorX, anchorY, width, height)
		{
			ApplyUpVector(upX, upY);
		}

		/// <summary>
		/// Returns <code>true</code> iff this instance has no space inside,
		/// i.e. if <see cref="Width"/> or <see cref="Height"/> is negative.
		/// </summary>
		public virtual bool Empty
		{
			get
			{
				return width < 0 || height < 0;
			}
		}

		/// <summary>
		/// Returns a copy of the position of the bottom left corner of the non-rotated version of this instance.
		/// @see #getAnchorX()
		/// @see #getAnchorY()
		/// </summary>
		public virtual Point2D Anchor
		{
			get
			{
				return new Point2D(anchorX, anchorY);
			}
			set
			{
				SetAnchor(value.X, value.Y);
			}
		}

		/// <summary>
		/// Sets the anchor to the given position.
		/// </summary>
		/// <seealso cref="OrientedRectangle.Anchor"/>
		public virtual void SetAnchor(double x, double y)
		{
			anchorX = x;
			anchorY = y;
		}

		/// <summary>
		/// Returns the x-coordinate of the bottom left corner of the non-rotated version of this instance.
		/// @see #anchor
		/// </summary>
		public virtual double AnchorX
		{
			get
			{
				return anchorX;
			}
		}

		/// <summary>
		/// Returns the y-coordinate of the bottom left corner of the non-rotated version of this instance.
		/// @see #anchor
		/// </summary>
		public virtual double AnchorY
		{
			get
			{
				return anchorY;
			}
		}

		/// <summary>
		/// Returns a copy of the dimension of this instance.
		/// @see #getWidth()
		/// @see #getHeight()
		/// </summary>
		public virtual Dimension2D Size
		{
			get
			{
				return new Dimension2D(width, height);
			}
			set
			{
				SetSize(value.WidthValue, value.HeightValue);
			}
		}

		/// <summary>
		/// Sets the dimension to the given values.
		/// </summary>
		/// <seealso cref="OrientedRectangle.Size"/>
		public virtual void SetSize(double width, double height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Returns the width of this un-rotated instance.
		/// @see #size
		/// </summary>
		public virtual double Width
		{
			get
			{
				return width;
			}
		}

		/// <summary>
		/// Returns the height of this un-rotated instance.
		/// @see #size
		/// </summary>
		public virtual double Height
		{
			get
			{
				return height;
			}
		}

		public virtual void SetUpVector(double upX, double upY)
		{
			ApplyUpVector(upX, upY);
		}

		private void ApplyUpVector(double x, double y)
		{
			// Axis-aligned input is snapped to an exact unit vector so (0,-5) becomes exactly
			// (0,-1) and the fast IsUpperLeft paths apply; the general case would divide by the
			// length, e.g. (3,4) becomes (0.6,0.8).
			if (x == 0)
			{
				if (y == 0)
				{
					// A zero vector has no direction and would divide by zero below.
					throw new System.ArgumentException("Invalid up vector: (0,0).");
				}
				upX = 0;
				upY = y > 0 ? 1 : - 1;
			}
			else if (y == 0)
			{
				upX = x > 0 ? 1 : - 1;
				upY = 0;
			}
			else
			{
				var length = System.Math.Sqrt(x * x + y * y);
				upX = x / length;
				upY = y / length;
			}
		}

		/// <summary>
		/// Returns the x-coordinate of the up vector that indicates how much this instance is rotated.
		/// </summary>
		public virtual double UpX
		{
			get
			{
				return upX;
			}
		}

		/// <summary>
		/// Returns the y-coordinate of the up vector that indicates how much this instance is rotated.
		/// </summary>
		public virtual double UpY
		{
			get
			{
				return upY;
			}
		}
#region Non-auto-alsos
		/// <summary>
		/// Retrieves
		/// <i>the</i> angle in radians of this <see cref="OrientedRectangle"/>
		/// which is equal to <code>atan2(-upX, -upY)</code>. Beware of the fact that the rotation angle
		/// is not uniquely determined due to the periodicity of <see cref="System.Math.Sin"/> and <see cref="System.Math.Cos"/>,
		/// and even worse the return value of <see cref="System.Math.Atan2"/> is not defined for the case both arguments
		/// are zero. The default up vector <code>(0,-1)</code> is the same as the angle 0.
		/// </summary>
		/// <returns> The angle this rectangle is rotated counter-clockwise measured in radians. </returns>
		/// <seealso cref="OrientedRectangle.Angle"/>
		public virtual double Angle
		{
			get
			{
				// With the default up (0,-1) this is Atan2(0,1) = 0; the setter inverts it, so up
				// = (-sin a, -cos a).
				return System.Math.Atan2(-upX, -upY);
			}
			set
			{
				// Unlike SetUpVector this writes the components directly; Sin and Cos already give
				// unit length.
				upX = -System.Math.Sin(value);
				upY = -System.Math.Cos(value);
			}
		}

		/// <summary>
		/// Adds the specified vector to the position of this instance.
		/// </summary>
		public virtual void Translate(double dx, double dy)
		{
			anchorX += dx;
			anchorY += dy;
		}
#endregion

		/// <summary>
		/// Returns the center of this instance transformed to global coordinates.
		/// @see #getAnchor()
		/// </summary>
		/// <seealso cref="OrientedRectangle.Center"/>
		public virtual Point2D Center
		{
			get
			{
				double halfHeight = height * 0.5;
				double halfWidth = width * 0.5;
				// Walks half the height along the up vector and half the width along the up vector
				// turned a quarter, i.e. (-upY, upX). Unrotated, anchor (0,10), size 4x10: centre
				// is (2,5).
				double centerX = anchorX + upX * halfHeight - upY * halfWidth;
				double centerY = anchorY + upY * halfHeight + upX * halfWidth;
				return new Point2D(centerX, centerY);
			}
			set
			{
				SetCenter(value.X, value.Y);
			}
		}

		/// <summary>
		/// Sets the center to the given position.
		/// </summary>
		/// <seealso cref="OrientedRectangle.Center"/>
		public virtual void SetCenter(double cx, double cy)
		{
			double halfHeight = height * 0.5;
			double halfWidth = width * 0.5;
			// Exact inverse of the Center getter, so setting and reading the centre round-trips
			// while size and up vector stay fixed.
			anchorX = cx - upX * halfHeight + upY * halfWidth;
			anchorY = cy - upY * halfHeight - upX * halfWidth;
		}

		/// <summary>
		/// Returns an axis-parallel bounding box for this instance.
		/// </summary>
		public virtual RectangleD BoundingBox
		{
			get
			{
				// calculate the four corners
				var points = GetCorners(this);
				// calculate min and max x and y values
				double minX = System.Math.Min(System.Math.Min(points[0].XValue, points[1].XValue), System.Math.Min(points[2].XValue, points[3].XValue));
				double maxX = System.Math.Max(System.Math.Max(points[0].XValue, points[1].XValue), System.Math.Max(points[2].XValue, points[3].XValue));
				double minY = System.Math.Min(System.Math.Min(points[0].YValue, points[1].YValue), System.Math.Min(points[2].YValue, points[3].YValue));
				double maxY = System.Math.Max(System.Math.Max(points[0].YValue, points[1].YValue), System.Math.Max(points[2].YValue, points[3].YValue));
				// Taking the extremes over all four corners gives the smallest axis-parallel box
				// for any rotation.
				return new RectangleD(minX, minY, maxX - minX, maxY - minY);
			}
		}

		/// <summary>
		/// Tests whether or not the specified point is contained within the bounds of this instance.
		/// </summary>
		public virtual bool Contains(double x, double y)
		{
			return Contains(x, y, false);
		}

		/// <summary>
		/// Tests whether or not the specified point is contained within the bounds of this instance.
		/// A point will be considered contained iff it lies between the borders or its location lies on a border
		/// and the parameter equals <code>true</code>.
		/// </summary>
		public virtual bool Contains(double x, double y, bool closed)
		{
			return Contains(this, x, y, 0, closed);
		}

		/// <summary>
		/// Retrieves the four corners of the specified rectangle, starting with the anchor
		/// and following the up vector first.
		/// </summary>
		/// <returns>
		/// An array of points that describe the rectangles corners.
		/// </returns>
		public static Point2D[] GetCorners(OrientedRectangle rect)
		{
			double width = rect.width;
			double height = rect.height;
			double x = rect.anchorX;
			double y = rect.anchorY;
			double xUp = rect.upX;
			double yUp = rect.upY;
			// Second corner lies height units along the up vector; the width direction is (-upY,
			// upX). Corner order is anchor, top of anchor side, opposite corner, then width-side
			// corner, so consecutive points form the four edges.
			double x2 = x + xUp * height;
			double y2 = y + yUp * height;
			double x3 = x2 - yUp * width;
			double y3 = y2 + xUp * width;
			double x4 = x - yUp * width;
			double y4 = y + xUp * width;

			var points = new Point2D[4];
			points[0] = new Point2D(x, y);
			points[1] = new Point2D(x2, y2);
			points[2] = new Point2D(x3, y3);
			points[3] = new Point2D(x4, y4);
			return points;
		}

		/// <summary>
		/// Returns a copy of the <see cref="RectangleD"/> r whose
		/// <see cref="RectangleD.Width"/> and
		/// <see cref="RectangleD.Height"/> are increased by 2*eps,
		/// whereby the <see cref="RectangleD.X"/> and
		/// the <see cref="RectangleD.Y"/> decrease by eps.
		/// </summary>
		private static RectangleD ExtendedBy(RectangleD r, double eps)
		{
			// let's extend both x and y to the left and right
			return new RectangleD(r.originX - eps, r.originY - eps, r.WidthValue + 2 * eps, r.HeightValue + 2 * eps);
		}

		/// <summary>
		/// Tests whether the rectangle r1, extended by eps on each side, contains the point (x, y).
		/// </summary>
		/// <returns>
		/// True, if the extended rectangle contains the point, false otherwise.
		/// </returns>
		private static bool Contains(RectangleD r1, double x, double y, double eps)
		{
			RectangleD r2 = r1;
			// if eps is > 0 then we have to do a test with rectangle r2, which is greater by 2 * eps
			if (eps > 0)
			{
				r2 = ExtendedBy(r1, eps);
			}
			// use r2 to test the point
			return r2.Contains(x, y);
		}
		/// <summary>
		/// Tests whether the line from (x1, y1) to (x2, y2) intersects the rectangle r extended by eps on each side.
		/// </summary>
		/// <returns>
		/// True, if the line intersects the extended rectangle.
		/// </returns>
		private static bool Contains(double x1, double y1, double x2, double y2, RectangleD r, double eps)
		{
			RectangleD r2 = r;
			// if eps is > 0 then we have to do a test with rectangle r2, which is greater by 2 * eps
			if (eps > 0)
			{
				r2 = ExtendedBy(r, eps);
			}
			// use r2 to test the line
			var line = new LineSegment(new Point2D(x1, y1), new Point2D(x2, y2));
			return line.Intersects(r2);
		}
		/// <summary>
		/// Checks if the oriented rectangle intersects the axis-parallel rectangle.
		/// </summary>
		public static bool IntersectsRectangle(OrientedRectangle orientedRectangle, RectangleD rectangle, double eps)
		{
			// Negative sizes mark an empty rectangle, which meets nothing.
			if (rectangle.WidthValue < 0)
			{
				return false;
			}
			if (rectangle.HeightValue < 0)
			{
				return false;
			}
			var anchorX = orientedRectangle.anchorX;
			var anchorY = orientedRectangle.anchorY;
			var width = orientedRectangle.width;
			var height = orientedRectangle.height;
			if (width < 0)
			{
				return false;
			}
			if (height < 0)
			{
				return false;
			}

			// An anchor inside the axis-parallel rectangle already proves an overlap; the edge
			// tests below would miss the case where the oriented rectangle lies wholly inside.
			if (Contains(rectangle, anchorX, anchorY, eps))
			{
				return true;
			}

			if (orientedRectangle.IsUpperLeft())
			{
				// Unrotated, the anchor is the bottom left corner and the box extends towards
				// smaller y, hence top = anchorY - height.
				var r = new RectangleD(anchorX - eps, anchorY - height - eps, width + 2 * eps, height + 2 * eps);
				return RectangleD.Intersects(rectangle, r);
			}

			// Rotated: tests each of the four edges against the rectangle grown by eps. An
			// axis-parallel rectangle lying wholly inside the oriented one meets no edge, so
			// its origin is tested for containment first.
			if (Contains(orientedRectangle, rectangle.originX, rectangle.originY, eps))
			{
				return true;
			}
			var points = GetCorners(orientedRectangle);
			if (Contains(points[0].XValue, points[0].YValue, points[1].XValue, points[1].YValue, rectangle, eps))
			{
				return true;
			}
			if (Contains(points[1].XValue, points[1].YValue, points[2].XValue, points[2].YValue, rectangle, eps))
			{
				return true;
			}
			if (Contains(points[2].XValue, points[2].YValue, points[3].XValue, points[3].YValue, rectangle, eps))
			{
				return true;
			}
			if (Contains(points[3].XValue, points[3].YValue, points[0].XValue, points[0].YValue, rectangle, eps))
			{
				return true;
			}
			return false;
		}

		/// <returns>
		/// True if and only if the up vector has the default value (0,-1).
		/// </returns>
		private bool IsUpperLeft()
		{
			// the default up vector
			const double u0 = 0;
			const double u1 = -1;
			// Exact comparison is intended: ApplyUpVector snaps axis-aligned input to exactly
			// (0,-1).
			return upX == u0 && upY == u1;
		}


		/// <summary>
		/// Performs a hit test of the given point on the given rectangle.
		/// The given point is considered a hit, if it lies inside the given rectangle
		/// extended by the given value 'eps' on each side.
		/// </summary>
		/// <returns>
		/// True, in case of a hit.
		/// </returns>
		public static bool Contains(OrientedRectangle rect, Point2D p, double eps)
		{
			return Contains(rect, p.XValue, p.YValue, eps);
		}
		/// <summary>
		/// This method checks whether or not the specified point is contained within the given
		/// <see cref="OrientedRectangle"/> after transforming this given point to local coordinates.
		/// Note that there will always be some error due to the imprecision of floating point values.
		/// </summary>
		/// <returns>
		/// True if the specified point is inside this
		/// <see cref="OrientedRectangle"/>, false otherwise.
		/// </returns>
		public static bool Contains(OrientedRectangle rect, double x, double y, double eps)
		{
			return Contains(rect, x, y, eps, false);
		}

		private static bool Contains(OrientedRectangle rect, double x, double y, double eps, bool closed)
		{
			// the up vector
			var xUp = rect.upX;
			var yUp = rect.upY;
			// check if the rectangle is in un-rotated position
			if (rect.IsUpperLeft())
			{
				/*
				* as the default up vector is (0,-1) we can use simple calculation
				* to check the point...
				*/
				return RectangleD.Contains(rect.anchorX - eps, rect.anchorY - rect.height - eps, rect.width + 2 * eps, rect.height + 2 * eps, x, y, closed);
			}
			else
			{
				double minX;
				double minY;
				double width2;
				double height2;
				double checkX;
				double checkY;
				minX = rect.anchorX;
				minY = rect.anchorY;
				width2 = rect.width;
				height2 = rect.height;
				if (width2 < 0)
				{
					return false;
				}
				if (height2 < 0)
				{
					return false;
				}
				checkX = x - minX;
				checkY = y - minY;
				// Cheap rejection: no corner is farther than width + height from the anchor along
				// either axis, so points outside this square cannot be inside.
				double epsBound = width2 + height2 + eps;
				if (checkX < - epsBound)
				{
					return false;
				}
				if (checkX > epsBound)
				{
					return false;
				}
				if (checkY < - epsBound)
				{
					return false;
				}
				if (checkY > epsBound)
				{
					return false;
				}

				/* transform (x,y) to local coordinates by rotating around origin */
				double rotatedX = checkX * - yUp + checkY * xUp;
				double rotatedY = checkX * xUp + checkY * yUp;
				/*
				* Check if the given point is within the bounds of this
				* instance after transforming it to local coordinates.
				*/
				return RectangleD.Contains(0 - eps, 0 - eps, width2 + 2 * eps, height2 + 2 * eps, rotatedX, rotatedY, closed);
			}
		}
		/// <summary>
		/// Checks if rect1 contains rect2.
		/// </summary>
		public static bool Contains(OrientedRectangle r1, OrientedRectangle r2, double eps)
		{
			var points = GetCorners(r2);
			// Checking the four corners is enough because both shapes are convex.
			return Contains(r1, points[0], eps) && Contains(r1, points[1], eps) && Contains(r1, points[2], eps) && Contains(r1, points[3], eps);
		}

		/// <summary>
		/// Checks if the rectangle intersects the <see cref="LineSegment"/>.		
		/// </summary>
		/// <returns>
		/// True if the rectangle intersects the line, false otherwise.
		/// </returns>
		public static bool IntersectsLine(OrientedRectangle rect, LineSegment line, double eps)
		{
			var xUp = rect.upX;
			var yUp = rect.upY;

			// check if the rectangle is in un-rotated position
			if (rect.IsUpperLeft())
			{
				// both vectors are in positive direction, it's simple...
				var r = new RectangleD(rect.anchorX - eps, rect.anchorY - rect.height - eps, rect.width + 2 * eps, rect.height + 2 * eps);
				return line.Intersects(r);
			}
			else
			{
				// first we get the properties of this instance
				var anchorX = rect.anchorX;
				var anchorY = rect.anchorY;
				var width2 = rect.width;
				var height2 = rect.height;
				if (width2 < 0)
				{
					// no chance for an intersection...
					return false;
				}
				if (height2 < 0)
				{
					// no chance for an intersection...
					return false;
				}

				var startX = line.FirstEndPoint.XValue;
				var startY = line.FirstEndPoint.YValue;
				var endX = line.SecondEndPoint.XValue;
				var endY = line.SecondEndPoint.YValue;

				// translate to local coordinates
				startX = startX - anchorX;
				startY = startY - anchorY;
				endX = endX - anchorX;
				endY = endY - anchorY;

				// rotate around origin
				var rotStartX = startX * - yUp + startY * xUp;
				var rotStartY = startX * xUp + startY * yUp;
				var rotEndX = endX * - yUp + endY * xUp;
				var rotEndY = endX * xUp + endY * yUp;

				// check for intersections with lines
				var r = new RectangleD(0 - eps, 0 - eps, width2 + 2 * eps, height2 + 2 * eps);
				var l = new LineSegment(new Point2D(rotStartX, rotStartY), new Point2D(rotEndX, rotEndY));
				return l.Intersects(r);
			}
		}

		/// <summary>
		/// Returns the intersection point between the line and the rect that is the closest one
		/// to the LineSegment's first end point.
		/// </summary>
		/// <returns>
		/// Returns the intersection point that is the closest one to the line's first point, or null.
		/// </returns>
		public static Point2D GetLineIntersection(OrientedRectangle rect, LineSegment line, double eps)
		{
			var xUp = rect.upX;
			var yUp = rect.upY;
			var startX = line.FirstEndPoint.XValue;
			var startY = line.FirstEndPoint.YValue;
			var endX = line.SecondEndPoint.XValue;
			var endY = line.SecondEndPoint.YValue;
			// check if the rectangle is in un-rotated position
			if (rect.IsUpperLeft())
			{
				var r = new RectangleD(rect.anchorX - eps, rect.anchorY - rect.height - eps, rect.width + 2 * eps, rect.height + 2 * eps);
				return GetIntersection(r, startX, startY, endX, endY);
			}
			var tAnchorX = rect.anchorX;
			var tAnchorY = rect.anchorY;
			var twidth = rect.width;
			var theight = rect.height;
			if (twidth < 0)
			{
				// no chance for an intersection...
				return null;
			}
			if (theight < 0)
			{
				// no chance for an intersection...
				return null;
			}

			// translate to local coordinates
			startX = startX - tAnchorX;
			startY = startY - tAnchorY;
			endX = endX - tAnchorX;
			endY = endY - tAnchorY;
			// rotate around origin
			var rotStartX = startX * - yUp + startY * xUp;
			var rotStartY = startX * xUp + startY * yUp;
			var rotEndX = endX * - yUp + endY * xUp;
			var rotEndY = endX * xUp + endY * yUp;
			// check for intersections with lines
			var localRect = new RectangleD(0 - eps, 0 - eps, twidth + 2 * eps, theight + 2 * eps);
			Point2D p = GetIntersection(localRect, rotStartX, rotStartY, rotEndX, rotEndY);
			if (p == null)
			{
				return null;
			}
			// if we arrive here, we found an intersection: translate back to global coordinate system
			var globalX = tAnchorX + p.XValue * - yUp + p.YValue * xUp;
			var globalY = tAnchorY + p.XValue * xUp + p.YValue * yUp;
			return new Point2D(globalX, globalY);
		}

		/// <summary>
		/// Checks if x1, y1 bitwise AND x2, y2 is != 0. If so then there cannot be any
		/// intersection with borders lines of r.
		/// </summary>
		private static bool Evaluate(int x1, int x2)
		{
			return ((x1 & x2) != 0);
		}
		/// <summary>
		/// Checks if both out codes are 0
		/// </summary>
		private static bool Equals(int x1, int x2)
		{
			// Both out codes zero means both end points lie inside, so nothing is left to clip.
			return ((x1 | x2) == 0);
		}

		private static bool IsInterSection(int x1, int x2)
		{
			return (Evaluate(x1, x2) || Equals(x1, x2));
		}

		/// <summary>
		/// Calculates the intersection points between the line defined by x1, y1 - x2, y2 and
		/// the <see cref="RectangleD"/> defined by r.
		/// </summary>
		/// <returns>
		/// Returns the clipped first end point if it had to be moved, otherwise the clipped second end point
		/// if that had to be moved, or null.
		/// </returns>
		private static Point2D GetIntersection(RectangleD r, double x1, double y1, double x2, double y2)
		{
			// r.x, r.y - (minx, miny), r.x + r.width, r.y + r.height - (maxx, maxy)
			var l = r.X;
			var t = r.Y;
			var rx = l + r.Width;
			var by = t + r.Height;

			// Use the Cohen-Sutherland line-drawing algorithm to
			// compute the entry and exit points of the line.
			int out1 = OutCode(l, t, rx, by, x1, y1);
			int out2 = OutCode(l, t, rx, by, x2, y2);
			var startMoved = false;
			var endMoved = false;
			// Caps the clipping loop at 10 steps; if it runs out, null is returned rather than a
			// partly clipped point.
			var count = 10;

			// Stops once both ends are inside or both share an outside side, where the segment
			// cannot cross the box.
			while (!IsInterSection(out1, out2) && count > 0)
			{
				count--;
				double y;
				double x;
				if (out1 == 0)
				{
					// the first end point is inside, so the second one has to be clipped
					if ((out2 & (OutCodeLeft | OutCodeRight)) != 0)
					{
						// intersect line x = rx or x = l with line
						x = (out2 & OutCodeRight) != 0 ? rx : l;
						// A left or right bit implies the end points differ in x, so the divisor
						// is not zero here.
						y2 += (x - x2) * (y2 - y1) / (x2 - x1);
						x2 = x;
					}
					else
					{
						// intersect line y = by or y = t with line
						y = (out2 & OutCodeBottom) != 0 ? by : t;
						// Reached only with a top or bottom bit and no left or right bit, which
						// implies the end points differ in y.
						x2 += (y - y2) * (x2 - x1) / (y2 - y1);
						y2 = y;
					}
					endMoved = true;
					out2 = OutCode(l, t, rx, by, x2, y2);
				}
				else
				{
					if ((out1 & (OutCodeLeft | OutCodeRight)) != 0)
					{
						// intersect line x = rx or x = l with line
						x = (out1 & OutCodeRight) != 0 ? rx : l;
						y1 += (x - x1) * (y2 - y1) / (x2 - x1);
						x1 = x;
					}
					else
					{
						// intersect line y = by or y = t with line
						y = (out1 & OutCodeBottom) != 0 ? by : t;
						x1 += (y - y1) * (x2 - x1) / (y2 - y1);
						y1 = y;
					}
					startMoved = true;
					out1 = OutCode(l, t, rx, by, x1, y1);
				}
			}
			if (count == 0)
			{
				return null;
			}
			if (Evaluate(out1, out2))
			{
				return null;
			}
			// The start is reported first so the result is the entry point nearest the first end
			// point.
			if (startMoved)
			{
				return new Point2D(x1, y1);
			}
			if (endMoved)
			{
				return new Point2D(x2, y2);
			}
			// Null also when both ends start inside, since then no border was crossed.
			return null;
		}

		private static sbyte OutCode(double left, double top, double right, double bottom, double x, double y)
		{
			sbyte outcode = 0;
			if (x < left)
			{
				outcode = 1;
			}
			else
			{
				if (x > right)
				{
					outcode = 2;
				}
			}

			if (y < top)
			{
				outcode |= 4;
			}
			else
			{
				if (y > bottom)
				{
					outcode |= 8;
				}
			}

			return outcode;
		}

		/// <summary>
		/// Retrieves a string representation of this instance's values.
		/// </summary>
		public override string ToString()
		{
			return GetType().FullName + "[anchorX=" + anchorX + ";anchorY=" + anchorY + ";width=" + width + ";height=" + height + ";upX=" + upX + ";upY=" + upY + "]";
		}

		private static int CompareTo(double a1, double a2)
		{
			return zaldaNia.jalsaTro.Util.Geom.Insets.CompareValues(a1, a2);
		}

		public override bool Equals(object o)
		{
			if (this == o)
			{
				return true;
			}
			// Requires the exact same runtime type, unlike Dimension2D and Point2D, which accept
			// subclasses.
			if (o == null || GetType() != o.GetType())
			{
				return false;
			}

			var orientedRectangle = (OrientedRectangle)o;
			if (CompareTo(orientedRectangle.anchorX, anchorX) != 0)
				return false;
			if (CompareTo(orientedRectangle.anchorY, anchorY) != 0)
				return false;
			if (CompareTo(orientedRectangle.upX, upX) != 0)
				return false;
			if (CompareTo(orientedRectangle.upY, upY) != 0)
				return false;
			if (CompareTo(orientedRectangle.width, width) != 0)
				return false;
			return CompareTo(orientedRectangle.height, height) == 0;
		}

		public override int GetHashCode()
		{
			var h = 0;
			// Zero maps to 0 explicitly, which makes -0.0 hash like 0.0.
			var t = (anchorX != 0d ? zaldaNia.jalsaTro.Util.ArrayFactory.f(anchorX) : 0L);
			// Classic 31-multiplier combination of each field's 64-bit pattern folded to 32 bits.
			h = 31 * h + (int)(t ^ (uint)(t >> 32));
			t = (anchorY != 0d ? zaldaNia.jalsaTro.Util.ArrayFactory.f(anchorY) : 0L);
			h = 31 * h + (int)(t ^ (uint)(t >> 32));
			t = (upX != 0d ? zaldaNia.jalsaTro.Util.ArrayFactory.f(upX) : 0L);
			h = 31 * h + (int)(t ^ (uint)(t >> 32));
			t = (upY != 0d ? zaldaNia.jalsaTro.Util.ArrayFactory.f(upY) : 0L);
			h = 31 * h + (int)(t ^ (uint)(t >> 32));
			t = (width != 0d ? zaldaNia.jalsaTro.Util.ArrayFactory.f(width) : 0L);
			h = 31 * h + (int)(t ^ (uint)(t >> 32));
			t = (height != 0d ? zaldaNia.jalsaTro.Util.ArrayFactory.f(height) : 0L);
			h = 31 * h + (int)(t ^ (uint)(t >> 32));
			return h;
		}

		/// <summary>
		/// Returns a new <see cref="OrientedRectangle"/> that is a copy of this instance with position increased by the
		/// given amount.
		/// </summary>
		public virtual OrientedRectangle CreateTranslated(double dx, double dy)
		{
			// Goes through the up-vector constructor so the copy keeps the rotation.
			return new OrientedRectangle(anchorX + dx, anchorY + dy, width, height, upX, upY);
		}

		/// <summary>
		/// Returns a new <see cref="OrientedRectangle"/> that is a copy of this instance with a new dimension
		/// as specified.
		/// </summary>
		public virtual OrientedRectangle CreateResized(double width, double height)
		{
			return new OrientedRectangle(anchorX, anchorY, width, height, upX, upY);
		}
	}
}
