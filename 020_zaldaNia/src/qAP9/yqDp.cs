namespace qAP9
{
	using System;

	/// <summary> This class represents an affine transformation resp. a 3x3 matrix.
	/// <p>
	/// This matrix transforms source coordinates (x,y) into destination coordinates (x´,y´)
	/// by considering them to be a column vector on the right side of that matrix and then
	/// multiplying:
	/// [x'] [ m00 m01 m02 ] [ x ]
	/// [y'] = [ m10 m11 m12 ] [ y ]
	/// [1 ] [ 0 0 1 ] [ 1 ]
	/// this operation results in the set of linear equations:<br/>
	/// x´ = m00 * x + m01 * y + m02 <br/>
	/// y´ = m10 * x + m11 * y + m12
	/// </p>
	/// </summary>
	internal class yqDp:System.ICloneable
	{
		/// <summary> Matrix element <B>m00</B> is the first vertical basis vector
		/// component.
		/// </summary>
		private double m00;
		/// <summary> Matrix element <B>m10</B> is the first horizontal basis vector
		/// component.
		/// </summary>
		private double m10;
		/// <summary> Matrix element <B>m01</B> is the second vertical basis vector
		/// component.
		/// </summary>
		private double m01;
		/// <summary> Matrix element <B>m11</B> is the second horizontal basis
		/// vector component.
		/// </summary>
		private double m11;
		/// <summary> Matrix element <B>tx</B> is the vertical translation component.</summary>
		private double m02;
		/// <summary> Matrix element <B>ty</B> is the horizontal translation component.</summary>
		private double m12;
		
		public yqDp()
		{
			m00 = 1.0;
			m10 = 0.0;
			m01 = 0.0;
			m11 = 1.0;
			m02 = 0.0;
			m12 = 0.0;
		}
		
		/// <summary> Constructs a new matrix transformation specified by its six defining
		/// elements. The first two matrix elements form the first column of a 3x3
		/// matrix, the third and fourth element form the second matrix colum and
		/// the last two elemenets form the matrix's third column.
		/// </summary>
		/// <param name="m00">the first matrix element.
		/// </param>
		/// <param name="m10">the second matrix element.
		/// </param>
		/// <param name="m01">the third matrix element.
		/// </param>
		/// <param name="m11">the fourth matrix element.
		/// </param>
		/// <param name="m02">the fifth matrix element.
		/// </param>
		/// <param name="m12">the sixth matrix element.
		/// </param>
		public yqDp(double m00, double m10, double m01, double m11, double m02, double m12)
		{
			this.m00 = m00;
			this.m10 = m10;
			this.m01 = m01;
			this.m11 = m11;
			this.m02 = m02;
			this.m12 = m12;
		}
		
		/// <summary> Construct a transform respresented by 6 double values.</summary>
		public yqDp([NotNull] double[] matrix)
		{
			
			m00 = matrix[0];
			m10 = matrix[1];
			m01 = matrix[2];
			m11 = matrix[3];
			m02 = matrix[4];
			m12 = matrix[5];
		}
		
		/// <summary> Constructs a new transform by copying the matrix of the
		/// existing transform.
		/// </summary>
		/// <param name="original"> the original transform to be copied. </param>
		public yqDp([NotNull] yqDp original)
		{
			double[] matrix = new double[6];
			original.a(matrix);
			
			m00 = matrix[0];
			m10 = matrix[1];
			m01 = matrix[2];
			m11 = matrix[3];
			m02 = matrix[4];
			m12 = matrix[5];
		}
		
		/// <summary> Returns an affine transformation that represents a translation
		/// transformation. The translation transformation by the amount
		/// <I>tx</I> in the X coordinate and <I>ty</I> in the Y coordinate
		/// is the transformation represented by the following matrix: <BR/>
		/// <CODE>
		/// [&nbsp;&nbsp; 1&nbsp;&nbsp; &nbsp; &nbsp;0&nbsp;&nbsp; &nbsp;&nbsp;&nbsp;<I>tx</I>&nbsp;&nbsp;&nbsp;]<BR/>
		/// [&nbsp;&nbsp; 0&nbsp;&nbsp; &nbsp; &nbsp;1&nbsp;&nbsp; &nbsp;&nbsp; &nbsp;<I>ty</I>&nbsp;&nbsp;&nbsp;]<BR/>
		/// [&nbsp;&nbsp; 0&nbsp;&nbsp; &nbsp; &nbsp;0&nbsp;&nbsp; &nbsp;&nbsp; &nbsp;&nbsp;&nbsp;1&nbsp;&nbsp;&nbsp;]
		/// </CODE>
		/// </summary>
		/// <param name="tx"> the distance by which coordinates are translated along the X axis </param>
		/// <param name="ty"> the distance by which coordinates are translated along the Y axis </param>
		/// <returns> an affine transformation that represents a transformation that
		/// translates by <I>tx</I> and <I>ty</I>.
		/// </returns>
		[NotNull]
		public static yqDp b(double tx, double ty)
		{
			return new yqDp(1.0, 0.0, 0.0, 1.0, tx, ty);
		}
		/// <summary> Returns an affine transformation that represents a scale
		/// transformation.
		/// The scale transformation by magnitudes <I>scaleX</I>
		/// in the X axis and <I>scaleY</I> in the Y axis is the transformation
		/// represented by the following matrix: <BR/>
		/// <CODE>
		/// <pre>
		/// [&nbsp;&nbsp; <I>scaleX</I>& nbsp;&nbsp;&nbsp;0&nbsp;&nbsp; &nbsp;&nbsp;&nbsp;0&nbsp;&nbsp;&nbsp;] <BR/>
		/// [&nbsp;&nbsp; 0&nbsp;&nbsp; &nbsp; &nbsp;<I>scaleY</I>&nbsp;&nbsp; &nbsp;&nbsp;&nbsp;0&nbsp;&nbsp;&nbsp;] <BR/>
		/// [&nbsp;&nbsp; 0&nbsp;&nbsp; &nbsp; &nbsp;0&nbsp;&nbsp; &nbsp;&nbsp; &nbsp;&nbsp; &nbsp;1&nbsp;&nbsp;&nbsp;]
		/// </pre>
		/// </CODE>
		/// </summary>
		/// <param name="scaleX"> the magnitude of the scaling in the xpos axis </param>
		/// <param name="scaleY"> the magnitude of the scaling in the ypos axis </param>
		/// <returns> an affine transformation that represents a scale transformation
		/// with the specified scaling factors.
		/// </returns>
		[NotNull]
		public static yqDp a(double scaleX, double scaleY)
		{
			return new yqDp(scaleX, 0.0, 0.0, scaleY, 0.0, 0.0);
		}
		
		/// <summary> Concatenates the given transform with this transform.
		/// </summary>
		/// <param name="transform">a nonzero transform
		/// </param>
		public virtual void a([NotNull] yqDp transform)
		{
			double[] tMatrix = new double[6];
			transform.a(tMatrix);
			double[] imatrix = new double[6];
			
			imatrix[0] = m00 * tMatrix[0] + m01 * tMatrix[1];
			imatrix[1] = m10 * tMatrix[0] + m11 * tMatrix[1];
			
			imatrix[2] = m00 * tMatrix[2] + m01 * tMatrix[3];
			imatrix[3] = m10 * tMatrix[2] + m11 * tMatrix[3];
			
			imatrix[4] = m00 * tMatrix[4] + m01 * tMatrix[5] + m02;
			imatrix[5] = m10 * tMatrix[4] + m11 * tMatrix[5] + m12;
			
			m00 = imatrix[0];
			m10 = imatrix[1];
			m01 = imatrix[2];
			m11 = imatrix[3];
			m02 = imatrix[4];
			m12 = imatrix[5];
		}

		/// <summary> Adds a translator. I.e. creates and adds a new translation to this transformation.
		/// 
		/// </summary>
		/// <param name="tx">the distance to shift along the xpos axis.
		/// </param>
		/// <param name="ty">the distance to shift along the ypos axis.
		/// </param>
		public virtual void c(double tx, double ty)
		{
			a(b(tx, ty));
		}
		/// <summary> Adds a scale instance. I.e. creates and adds a new scale transformation to this transformation.
		/// 
		/// </summary>
		/// <param name="scaleX">the magnitude of the scaling in the xpos axis.
		/// </param>
		/// <param name="scaleY">the magnitude of the scaling in the ypos axis.
		/// </param>
		public virtual void d(double scaleX, double scaleY)
		{
			a(a(scaleX, scaleY));
		}
		
		/// <summary> Transforms a point using this matrix and stores the result in the specified
		/// point instance. If source and dest are the same then the original source
		/// will be overwritten.
		/// </summary>
		/// <param name="source">a source point to transform.
		/// </param>
		/// <param name="dest">a destination point or <code>null</code> if a new point object should be
		/// created for and returned as a result of this method call.
		/// </param>
		/// <returns> either the destination point, if specified, or a new point representing the transformed original.
		/// </returns>
		public virtual fl0g a([NotNull] fl0g source, [CanBeNull] fl0g dest)
		{
			double x = source.X;
			double y = source.Y;
			fl0g result = new fl0g((m00 * x + m01 * y) + m02, (m10 * x + m11 * y) + m12);
			if (dest != null)
			{
				dest.Hje1(result.X, result.Y);
				return dest;
			}
			return result;
		}
		
		/// <summary> Transforms an array of point coordinates by this transform.
		/// If the specified destination is the same an the original the source the
		/// original points will be overriden. If he destination array is shorter
		/// than the source array an IndexOutOfRange exception will be thrown.
		/// </summary>
		/// <param name="src">the points to be transformed
		/// 
		/// </param>
		/// <param name="srcOff">offset into the source array
		/// 
		/// </param>
		/// <param name="dst">the destination for the operation
		/// 
		/// </param>
		/// <param name="dstOff">the offset into the destination array
		/// 
		/// </param>
		/// <param name="count">the number of points to be transformed
		/// 
		/// </param>
		public virtual void a([NotNull] double[] src, int srcOff, [NotNull] double[] dst, int dstOff, int count)
		{
			int step = 2;
			int max = srcOff + count * step;

			int srcoff, dstoff;
			if (src == dst && srcOff < dstOff && dstOff < max)
            {
                srcoff = srcOff + (count - 1) * step;
			    dstoff = dstOff + (count - 1) * step;
			    step = -step;
            }
            else
            {
                srcoff = srcOff;
			    dstoff = dstOff;
            }
			
			for (int i = count; i > 0; i--)
			{
				double x = src[srcoff + 0];
				double y = src[srcoff + 1];
				dst[dstoff + 0] = (x * m00 + y * m01) + m02;
				dst[dstoff + 1] = (x * m10 + y * m11) + m12;
				srcoff += step;
				dstoff += step;
			}
		}
		
		/// <summary> Adds a rotation component to this transformation.
		/// </summary>
		/// <param name="theta">the rotation angle in radians
		/// </param>
		public virtual void a(double theta)
		{
			double cosTheta = System.Math.Cos(theta);
			double sinTheta = System.Math.Sin(theta);
			if (System.Math.Abs(sinTheta) < 1.0e-15)
			{
				sinTheta = 0.0;
			}
			if (System.Math.Abs(cosTheta) < 1.0e-15)
			{
				cosTheta = 0.0;
			}
			a(new yqDp(cosTheta, sinTheta, - sinTheta, cosTheta, 0.0, 0.0));
		}
		
		/// <summary> Returns the 6 factors that make up this transformation or the matrix of
		/// this transformation. If the array has 4 elements only the first four
		/// factors are written; other sizes are ignored.
		/// </summary>
		/// <param name="matrix">the array to write the matrix into.
		/// </param>
		public virtual void a([NotNull] double[] matrix)
		{
			if (matrix.Length == 6)
			{
				matrix[0] = m00;
				matrix[1] = m10;
				matrix[2] = m01;
				matrix[3] = m11;
				matrix[4] = m02;
				matrix[5] = m12;
			}
			else if (matrix.Length == 4)
			{
				matrix[0] = m00;
				matrix[1] = m10;
				matrix[2] = m01;
				matrix[3] = m11;
				return ;
			}
		}
		
		/// <summary> Creates and returns a copy of this transform.</summary>
		[NotNull]
		public virtual System.Object Clone()
		{
			return new yqDp(m00, m10, m01, m11, m02, m12);
		}
		/// <summary> Generates a hashcode for this transformation with regard to the
		/// elements of its matrix.
		/// </summary>
		public override int GetHashCode()
		{
			// the hash as in the Bloch book
			int hash = 23;

            hash = 37 * hash + fl0g.a(m00);
            hash = 37 * hash + fl0g.a(m10);
            hash = 37 * hash + fl0g.a(m01);
            hash = 37 * hash + fl0g.a(m11);
            hash = 37 * hash + fl0g.a(m02);
            hash = 37 * hash + fl0g.a(m12);
			return hash;
		}
		/// <summary> Tests if a specified object, which should be an instance of a Transform,
		/// has the same values as this transform by comparing its elements and the
		/// elements of its matrix.
		/// </summary>
		public override bool Equals([CanBeNull] System.Object obj)
		{
			if (this == obj)
				return true;
			else if (obj is yqDp)
			{
				double[] m = new double[6];
				((yqDp) obj).a(m);
				if (m00 != m[0])
					return false;
				if (m10 != m[1])
					return false;
				if (m01 != m[2])
					return false;
				if (m11 != m[3])
					return false;
				if (m02 != m[4])
					return false;
				return (m12 == m[5]);
			}
			else
			{
				return false;
			}
		}
		
		/// <summary> Adds a shear transformation with the given factors to this transformation.
		/// 
		/// </summary>
		/// <param name="shearX">The shear factor in x direction.
		/// </param>
		/// <param name="shearY">The shear factor in y direction.
		/// </param>
		public virtual void e(double shearX, double shearY)
		{
			a(new yqDp(1.0, shearY, shearX, 1.0, 0.0, 0.0));
		}
		
		/// <summary> Converts the matrix to a string representation.</summary>
		[NotNull]
		public override System.String ToString()
		{
			return GetType().FullName + "[[" + m00.ToString() + "," + m01.ToString() + "," + m02.ToString() + "],[" + m10 + "," + m11 + "," + m12 + "]]";
		}
	}
}
