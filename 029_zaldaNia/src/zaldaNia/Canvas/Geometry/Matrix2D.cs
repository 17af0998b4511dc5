namespace zaldaNia.Canvas.Geometry {
	using System;
	using System.Windows.Media;
	using zaldaNia.Canvas.Geometry.Structs;

	/// <summary>
	/// Represents a 3x3 transformation matrix that is used to perform linear geometric transformations.
	/// Indeed, the homogeneous points (x, y, 1) are used such that the translation part of the matrix
	///  can be represented a, say, 2D matrix while the last column is normalized to (0,0,1) always
	///  which means no translation and it is not necessary to store it.
	/// </summary>
	public sealed class Matrix2D : ICloneable, IEquatable<Matrix2D> {
		/// <summary>all matrix entries: {m11 m12} {m21 m22}</summary>
		private double m11, m12, m21, m22;

		/// <summary>translation part: dx, dy</summary>
		public double dx, dy;

		/// <summary>
		/// Initialize by identity matrix
		/// </summary>
		public Matrix2D() {
			// m12, m21, dx and dy stay at their default of zero, which gives the identity.
			m11 = m22 = 1.0;
		}

		/// <summary>
		/// Initialize by double array
		/// </summary>
		/// <param name="m11"></param>
		/// <param name="m12"></param>
		/// <param name="m21"></param>
		/// <param name="m22"></param>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		public Matrix2D(double m11, double m12, double m21, double m22, double dx, double dy) {
			this.m11 = m11;
			this.m12 = m12;
			this.m21 = m21;
			this.m22 = m22;
			this.dx = dx;
			this.dy = dy;
		}

		/// <summary>
		/// Returns the elements of the matrix.
		/// </summary>
		public double[] Elements {
			get {
				// The order is m11, m12, m21, m22, dx, dy, the same as the six-value constructor
				// and Set, so the result can be passed back to either of them.
				double[] array = { m11, m12, m21, m22, dx, dy };
				return array;
			}
		}

		/// <summary>
		/// Transforms the given coordinates.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void Transform(ref double x, ref double y) {
			// The input is copied before either ref parameter is written, because the new y needs
			// the old x.
			double tempx = x;
			double tempy = y;
			x = m11 * tempx + m12 * tempy + dx;
			y = m21 * tempx + m22 * tempy + dy;
		}

		/// <summary>
		/// Transforms the given point and returns the result.
		/// </summary>
		/// <param name="p"></param>
		public PointD Transform(PointD p) {
			double tempx = p.X;
			double tempy = p.Y;
			double x = m11 * tempx + m12 * tempy + dx;
			double y = m21 * tempx + m22 * tempy + dy;
			return new PointD(x, y);
		}

		/// <summary>
		/// Transforms the given point into the given result storage.
		/// </summary>
		/// <param name="point"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		public T Transform<T>(IPoint point, T result) where T : IPositionSettable {
			// The input is read into locals first, so result may be the same object as point
			// without the Y formula seeing an already updated X.
			double tempx = point.X;
			double tempy = point.Y;
			result.X = m11 * tempx + m12 * tempy + dx;
			result.Y = m21 * tempx + m22 * tempy + dy;
			return result;
		}

		/// <summary>
		/// Transforms the given point.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public T Transform<T>(T point) where T : IMutablePoint {
			// The caller's instance is changed in place and returned. For a struct T, only the
			// returned copy holds the result.
			double tempx = point.X;
			double tempy = point.Y;
			point.X = m11 * tempx + m12 * tempy + dx;
			point.Y = m21 * tempx + m22 * tempy + dy;
			return point;
		}

		/// <summary>
		/// Translates this matrix with the given delta.
		/// </summary>
		/// <param name="delta"></param>
		public void Translate(PointD delta) {
			// Prepend order applies the delta before this matrix, so the delta goes through the
			// linear part. A delta of (1, 0) on a matrix that scales by 2 moves dx by 2.
			dx += (delta.X * m11) + (delta.Y * m12);
			dy += (delta.X * m21) + (delta.Y * m22);
		}

		/// <summary>
		/// Translates this matrix with the given delta and matrix order.
		/// </summary>
		/// <param name="delta"></param>
		/// <param name="order"></param>
		public void Translate(PointD delta, InsertMode order) {
			// Append order applies the translation after this matrix, so the delta is added to the
			// offset unchanged.
			if (order == InsertMode.Append) {
				dx += delta.X;
				dy += delta.Y;
			} else {
				dx += (delta.X * m11) + (delta.Y * m12);
				dy += (delta.X * m21) + (delta.Y * m22);
			}
		}

		/// <summary>
		/// Resets this matrix to identity matrix.
		/// </summary>
		public void Reset() {
			// This has the same effect as the parameterless constructor, but it is written out in
			// full because the old values must be cleared.
			m11 = m22 = 1.0;
			m12 = m21 = dx = dy = 0.0;
		}

		/// <summary>
		/// Sets the elements of this matrix to the given values.
		/// </summary>
		/// <param name="m0"></param>
		/// <param name="m1"></param>
		/// <param name="m2"></param>
		/// <param name="m3"></param>
		/// <param name="tx"></param>
		/// <param name="ty"></param>
		public void Set(double m0, double m1, double m2, double m3, double tx, double ty) {
			m11 = m0;
			m12 = m1;
			m21 = m2;
			m22 = m3;
			dx = tx;
			dy = ty;
		}

		/// <summary>
		/// Creates a copy of this matrix.
		/// </summary>
		public Matrix2D Clone() {
			return (Matrix2D) MemberwiseClone();
		}

		#region Implementation of ICloneable

		/// <summary>
		/// Creates a shallow copy of this object.
		/// </summary>
		/// 
		/// <returns>
		/// A copy of this matrix.
		/// </returns>
		object ICloneable.Clone() {
			// The fields are all doubles, so a memberwise copy is a full independent copy.
			return MemberwiseClone();
		}

		#endregion

		/// <summary>
		/// Transforms the given Point in place.
		/// </summary>
		/// <param name="p"></param>
		public void Transform(ref System.Windows.Point p) {
			double tempx = p.X;
			double tempy = p.Y;
			p.X = m11 * tempx + m12 * tempy + dx;
			p.Y = m21 * tempx + m22 * tempy + dy;
		}

		/// <summary>
		/// Transforms an array of Points in place.
		/// </summary>
		/// <param name="p"></param>
		public void Transform(System.Windows.Point[] p) {
			// The elements are updated in place. This works because System.Windows.Point is a
			// struct stored in the array.
			for (int i = 0; i < p.Length; ++i) {
				double tempx = p[i].X;
				double tempy = p[i].Y;
				p[i].X = m11 * tempx + m12 * tempy + dx;
				p[i].Y = m21 * tempx + m22 * tempy + dy;
			}
		}

		/// <summary>
		/// Inverts the matrix.
		/// </summary>
		/// <exception cref="InvalidOperationException">when this matrix is not invertible.</exception>
		public void Invert() {
			// Inversion is done by WPF. A singular matrix makes WPF throw
			// InvalidOperationException, and in that case this matrix is left unchanged.
			Matrix m = (Matrix) this;
			m.Invert();
			Set(m);
		}

		/// <summary>
		/// Sets the elements of this matrix to those of the given matrix.
		/// </summary>
		/// <param name="m"></param>
		public void Set(Matrix m) {
			m11 = m.M11;
			// M12 and M21 are crossed because WPF stores the transpose of this class's layout.
			m21 = m.M12;
			m12 = m.M21;
			m22 = m.M22;
			this.dx = m.OffsetX;
			this.dy = m.OffsetY;
		}

		/// <summary>
		/// Sets the elements of this matrix to those of the given matrix.
		/// </summary>
		/// <param name="m"></param>
		public void Set(Matrix2D m) {
			m11 = m.m11;
			m12 = m.m12;
			m21 = m.m21;
			m22 = m.m22;
			this.dx = m.dx;
			this.dy = m.dy;
		}

		/// <summary>
		/// Creates a copy of the given matrix.
		/// </summary>
		/// <param name="m"></param>
		public static explicit operator Matrix2D(Matrix m) {
			// Arguments are in this class's order, so M21 goes to m12 and M12 goes to m21. For
			// example, a WPF shear with M21 = 0.5 becomes m12 = 0.5, meaning x' = x + 0.5y.
			return new Matrix2D(m.M11, m.M21, m.M12, m.M22, m.OffsetX, m.OffsetY);
		}

		/// <summary>
		/// Creates a copy of the given matrix.
		/// </summary>
		/// <param name="m"></param>
		public static explicit operator Matrix(Matrix2D m) {
			// The swap is the reverse of the other conversion, so converting there and back gives
			// the original values.
			return new Matrix(m.m11, m.m21, m.m12, m.m22, m.dx, m.dy);
		}

		/// <summary>
		/// Scales this matrix with the given x and y.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void Scale(double x, double y) {
			// Scaling the columns applies the scale before this matrix, to the input point. The
			// offset is not touched.
			m11 *= x;
			m21 *= x;
			m12 *= y;
			m22 *= y;
		}

		/// <summary>
		/// Scales this matrix with the given x and y and matrix order.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="order"></param>
		public void Scale(double x, double y, InsertMode order) {
			if (order == InsertMode.Append) {
				// Append order scales the output, so each row is multiplied by its own axis factor
				// and the offset is multiplied as well. For scale (2, 3), dx 5 becomes 10 and dy 5
				// becomes 15.
				m11 *= x;
				m21 *= y;
				dx *= x;
				m12 *= x;
				m22 *= y;
				dy *= y;
			} else {
				m11 *= x;
				m21 *= x;
				m12 *= y;
				m22 *= y;
			}
		}

		/// <summary>
		/// Creates a matrix that rotates around the origin by the given angle.
		/// </summary>
		/// <param name="theta"></param>
		/// <returns></returns>
		public static Matrix2D CreateRotation(double theta) {
			double cosTheta = Math.Cos(theta);
			double sinTheta = Math.Sin(theta);
			// A positive theta (radians) turns +X toward +Y. With theta = pi/2, the point (1, 0)
			// maps to (0, 1).
			return new Matrix2D(cosTheta, -sinTheta, sinTheta, cosTheta, 0.0, 0.0);
		}

		/// <summary>
		/// Rotates this matrix around the origin.
		/// </summary>
		/// <param name="theta"></param>
		public void Rotate(double theta) {
			Rotate(theta, InsertMode.Prepend);
		}

		/// <summary>
		/// Rotates this matrix around the given center point.
		/// </summary>
		/// <param name="theta"></param>
		/// <param name="centerPoint"></param>
		public void Rotate(double theta, PointD centerPoint) {
			Rotate(theta, centerPoint, InsertMode.Prepend);
		}

		/// <summary>
		/// Creates a copy of the given transform.
		/// </summary>
		/// <param name="transform"></param>
		public static explicit operator Matrix2D(Transform transform) {
			// The matrix is read back from three probe points. p0 gives the offset, and p1 - p0
			// and p2 - p0 give the images of the unit axes. This assumes the transform is affine.
			System.Windows.Point p0 = transform.Transform(new System.Windows.Point(0, 0));
			System.Windows.Point p1 = transform.Transform(new System.Windows.Point(1, 0));
			System.Windows.Point p2 = transform.Transform(new System.Windows.Point(0, 1));
			// The axis images are columns in this class's layout, so both X components come
			// first, followed by both Y components.
			return new Matrix2D(p1.X - p0.X, p2.X - p0.X, p1.Y - p0.Y, p2.Y - p0.Y, p0.X, p0.Y);
		}

		/// <summary>
		/// Rotates this matrix around the given center point and matrix order.
		/// </summary>
		/// <param name="theta"></param>
		/// <param name="centerPoint"></param>
		/// <param name="order"></param>
		public void Rotate(double theta, PointD centerPoint, InsertMode order) {
			if (order == InsertMode.Prepend) {
				// The ordering is translate by the centre, rotate, then translate back. In prepend
				// order, a point is first shifted by -centre, rotated about the origin, and then
				// shifted back.
				Translate(centerPoint, InsertMode.Prepend);
				Rotate(theta, InsertMode.Prepend);
				Translate(-centerPoint, InsertMode.Prepend);
			} else {
				// In append order the steps run in the reverse sequence, with the same net result
				// of a rotation about centerPoint that is applied after this matrix.
				Translate(-centerPoint, InsertMode.Append);
				Rotate(theta, InsertMode.Append);
				Translate(centerPoint, InsertMode.Append);
			}
		}

		/// <summary>
		/// Rotates this matrix around the origin of the matrix.
		/// </summary>
		/// <param name="theta"></param>
		/// <param name="order"></param>
		public void Rotate(double theta, InsertMode order) {
			// theta is in radians, as Math.Cos and Math.Sin require.
			double cosTheta = Math.Cos(theta), sinTheta = Math.Sin(theta);

			if (order == InsertMode.Prepend) {
				// All four new values are computed into locals before any field is written. Each
				// formula reads the old entries.
				double m11 = this.m11 * cosTheta + this.m12 * sinTheta,
					m12 = this.m11 * -sinTheta + this.m12 * cosTheta,
					m21 = this.m21 * cosTheta + this.m22 * sinTheta,
					m22 = this.m21 * -sinTheta + this.m22 * cosTheta;
				this.m11 = m11;
				this.m12 = m12;
				this.m21 = m21;
				this.m22 = m22;
			} else {
				// Append order rotates the output, so it mixes rows and also rotates the offset
				// below.
				double m11 = this.m11 * cosTheta + this.m21 * -sinTheta,
					m12 = this.m12 * cosTheta + this.m22 * -sinTheta,
					m21 = this.m11 * sinTheta + this.m21 * cosTheta,
					m22 = this.m12 * sinTheta + this.m22 * cosTheta;
				this.m11 = m11;
				this.m12 = m12;
				this.m21 = m21;
				this.m22 = m22;

				// The new dy needs the old dx, so both are computed before either field is
				// assigned.
				double dx = this.dx * cosTheta + -sinTheta * this.dy,
					dy = this.dx * sinTheta + cosTheta * this.dy;
				this.dx = dx;
				this.dy = dy;
			}
		}

		/// <summary>
		/// Multiplies the given matrix and this matrix in the given order.
		/// </summary>
		/// <param name="m"></param>
		/// <param name="matrixOrder"></param>
		public void Concatenate(Matrix2D m, InsertMode matrixOrder) {
			if (matrixOrder == InsertMode.Append) {
				// Append computes this * m. Here m acts first on a point, and its offset passes
				// through this matrix's linear part.
				double m11 = this.m11 * m.m11 + this.m12 * m.m21;
				double m12 = this.m11 * m.m12 + this.m12 * m.m22;
				double m21 = this.m21 * m.m11 + this.m22 * m.m21;
				double m22 = this.m21 * m.m12 + this.m22 * m.m22;
				double dx = this.m11 * m.dx + this.m12 * m.dy + this.dx;
				double dy = this.m21 * m.dx + this.m22 * m.dy + this.dy;
				this.m11 = m11;
				this.m12 = m12;
				this.m21 = m21;
				this.m22 = m22;
				this.dx = dx;
				this.dy = dy;
			} else {
				// Prepend computes m * this. Here this matrix acts first, and m then transforms
				// its result.
				double m11 = m.m11 * this.m11 + m.m12 * this.m21;
				double m12 = m.m11 * this.m12 + m.m12 * this.m22;
				double m21 = m.m21 * this.m11 + m.m22 * this.m21;
				double m22 = m.m21 * this.m12 + m.m22 * this.m22;
				double dx = m.m11 * this.dx + m.m12 * this.dy + m.dx;
				double dy = m.m21 * this.dx + m.m22 * this.dy + m.dy;
				this.m11 = m11;
				this.m12 = m12;
				this.m21 = m21;
				this.m22 = m22;
				this.dx = dx;
				this.dy = dy;
			}
		}

		/// <summary>
		/// Comparison is exact, with no tolerance. This is an explicit interface implementation, so
		/// ordinary Equals and == still compare references, and GetHashCode is not overridden.
		/// </summary>
		bool IEquatable<Matrix2D>.Equals(Matrix2D matrix2D) {
			if (matrix2D == null) return false;
			if (m11 != matrix2D.m11) return false;
			if (m12 != matrix2D.m12) return false;
			if (dx != matrix2D.dx) return false;
			if (m21 != matrix2D.m21) return false;
			if (m22 != matrix2D.m22) return false;
			if (dy != matrix2D.dy) return false;
			return true;
		}
	}
}
