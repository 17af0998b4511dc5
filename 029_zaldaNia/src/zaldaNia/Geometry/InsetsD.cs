using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.GraphML;
using zaldaNia.Markup;
using Reflection = System.Reflection;

namespace zaldaNia.Geometry
{
	///#beginproperties
	/// <summary>
	/// Describes the insets of a rectangle as distances from its four sides.
	/// </summary>
	/// <remarks>
	/// The struct is immutable and therefore all arithmetic operations result in new instances.
	/// </remarks>
	///#endproperties
	[TypeConverter(typeof(InsetsDTypeConverter))]
	[ValueSerializer(typeof(InsetsDSerializer))]
	[Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false, ApplyToMembers=false)]
	[GraphML(Name="InsetsD")]
	public struct InsetsD : IEquatable<InsetsD>
	{
		#region constructor

		///#beginproperties
		/// <summary>
		/// Creates a filled InsetsD instance.
		/// </summary>
		/// <param name="width">The width for all boundaries.</param>
		///#endproperties
		public InsetsD(double width)
		{
			// Chained assignment gives all four sides the same value, so new InsetsD(5) equals new
			// InsetsD(5, 5, 5, 5).
			top = left = bottom = right = width;
		}

		///#beginproperties
		/// <summary>
		///	Creates a filled InsetsD instance.
		/// </summary>
		/// <param name="left">The left inset.</param>
		/// <param name="top">The top inset.</param>
		/// <param name="right">The right inset.</param>
		/// <param name="bottom">The bottom inset.</param>
		///#endproperties
		public InsetsD(double left, double top, double right, double bottom)
		{
			// Parameters come in left, top, right, bottom order, as in Thickness, while the fields
			// are declared top, left, bottom, right. Every constructor call in this file uses the
			// parameter order.
			this.top = top;
			this.left = left;
			this.bottom = bottom;
			this.right = right;
		}
		#endregion

		#region public properties

		///#beginproperties
		/// <summary>
		/// Gets the top edge insets.
		/// </summary>
		/// <remarks>
		/// The bigger the inset factor the larger the gap between an edge and its boundary.
		/// </remarks>
		///#endproperties
		[Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public double Top { get { return top; } }

		///#beginproperties
		/// <summary>
		/// Gets the left edge inset factor. 
		/// </summary>
		/// <remarks>
		/// The bigger the inset factor the larger the gap between an edge and its boundary.
		/// </remarks>
		///#endproperties
		[Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public double Left { get { return left; } }

		///#beginproperties
		/// <summary>
		/// Gets the bottom edge inset factor. 
		/// </summary>
		/// <remarks>
		/// The bigger the inset factor the larger the gap between an edge and its boundary.
		/// </remarks>
		///#endproperties
		[Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public double Bottom { get { return bottom; } }

		///#beginproperties
		/// <summary>
		/// Gets the right edge inset factor.
		/// </summary>
		/// <remarks>
		/// The bigger the inset factor the larger the gap between an edge and its boundary.
		/// </remarks>
		///#endproperties
		[Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public double Right { get { return right; } }

		///#beginproperties
		/// <summary>
		/// Gets the sum of <see cref="InsetsD.Top"/> and <see cref="InsetsD.Bottom"/>.
		/// </summary>
		///#endproperties
		[Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public double VerticalInsets { get { return top + bottom; } }

		///#beginproperties
		/// <summary>
		/// Gets the sum of <see cref="InsetsD.Left"/> and <see cref="InsetsD.Right"/>.
		/// </summary>
		///#endproperties
		[Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public double HorizontalInsets { get { return left + right; } }

		///#beginproperties
		/// <summary>
		///	Gets whether all inset factors of this instance are equal to zero.
		/// </summary>
		///#endproperties
		[Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public bool IsEmpty { get { return top == 0 && left == 0 && right == 0 && bottom == 0; } }

		#endregion

		///#beginproperties
		/// <summary>
		/// Constructs a new InsetsD instance by adding the specified inset factors.
		/// </summary>
		/// <param name="insets">The other factors to add.</param>
		/// <returns>InsetsD created by adding the corresponding insets.</returns>
		///#endproperties
		public InsetsD Add(InsetsD insets)
		{
			// Adds side by side: (1, 2, 3, 4).Add(new InsetsD(10)) gives (11, 12, 13, 14).
			return new InsetsD(left + insets.left, top + insets.top, right + insets.right, bottom + insets.bottom);
		}

		///#beginproperties
		/// <summary>
		///	Constructs a new InsetsD instance by subtracting the specified inset factors.
		/// </summary>
		/// <param name="insets">The factors to subtract.</param>
		/// <returns>InsetsD created by subtracting the corresponding insets.</returns>
		///#endproperties
		public InsetsD Substract(InsetsD insets)
		{
			// Nothing is clamped, so results can be negative: (1, 1, 1, 1) minus (2, 0, 0, 0)
			// gives (-1, 1, 1, 1).
			return new InsetsD(left - insets.left, top - insets.top, right - insets.right, bottom - insets.bottom);
		}

		///#beginproperties
		/// <summary>
		/// Creates a new InsetsD out of the corresponding maxima of the boundaries' edges.
		/// </summary>
		/// <param name="insets">The InsetsD instance to compare to.</param>
		/// <returns>An InsetsD instance that describes equal or larger margins than both given instances.</returns>
		///#endproperties
		public InsetsD GetLargest(InsetsD insets)
		{
			// Takes the maximum per side: (5, 0, 0, 0) and (0, 3, 0, 0) give (5, 3, 0, 0). Because
			// ">" is false for NaN, a NaN side in the argument is ignored, while a NaN side in
			// this instance is kept.
			double newTop = top;
			double newBottom = bottom;
			double newLeft = left;
			double newRight = right;
			if (insets.top > newTop)    { newTop = insets.top; }
			if (insets.bottom > newBottom) { newBottom = insets.bottom;}
			if (insets.left > newLeft)   { newLeft = insets.left; }
			if (insets.right > newRight)  { newRight = insets.right;}
			return new InsetsD(newLeft, newTop, newRight, newBottom);
		}
		

		///#beginproperties
		/// <summary>
		/// Converts <see cref="System.Windows.Thickness"/> to InsetsD.
		/// </summary>
		/// <param name="thickness">The corresponding WPF class.</param>
		/// <returns>A InsetsD instance with the corresponding insets.</returns>
		///#endproperties
		public static implicit operator InsetsD(Thickness thickness)
		{
			// Uses the same side mapping as FromThickness and the Thickness conversion below, so a
			// round trip keeps every side.
			return new InsetsD(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
		}

		///#beginproperties
		/// <summary>
		/// Converts InsetsD to <see cref="System.Windows.Thickness"/>.
		/// </summary>
		/// <param name="insets">The corresponding InsetsD instance.</param>
		/// <returns>A <see cref="System.Windows.Thickness"/> instance with the corresponding insets.</returns>
		///#endproperties
		public static implicit operator Thickness(InsetsD insets)
		{
			return new Thickness(insets.Left, insets.Top, insets.Right, insets.Bottom);
		}

		///#beginproperties
		/// <summary>
		///	Constructs InsetsD from a <see cref="System.Windows.Thickness"/> instance.
		/// </summary>
		/// <param name="thickness">A thickness instance.</param>
		/// <returns>A new InsetsD instance.</returns>
		///#endproperties
		public static InsetsD FromThickness(Thickness thickness)
		{
			return new InsetsD(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
		}

		#region fields

		///#beginproperties
		/// <summary>Empty InsetsD instance.</summary>
		///#endproperties
		[GraphML(Name = "Empty")]
		public static readonly InsetsD Empty = new InsetsD(0, 0, 0, 0);

		/// <summary>
		/// Readonly fields keep the struct immutable. default(InsetsD) has all four sides at 0 and
		/// so equals Empty.
		/// </summary>
		private readonly double top;
		private readonly double left;
		private readonly double bottom;
		private readonly double right;
		#endregion

		///#beginproperties
		/// <summary>
		///	Tests for equality with given instance.
		/// </summary>
		/// <param name="other">The instance to compare with.</param>
		/// <returns>true if they are equal, false otherwise</returns>
		///#endproperties
		public bool Equals(InsetsD other)
		{
			// Compares with "==", so 0.0 and -0.0 count as equal, and an instance with a NaN side
			// is not equal to itself.
			return other.top == top && other.left == left && other.bottom == bottom && other.right == right;
		}

		///#beginproperties
		/// <summary>
		///	Overrides <see cref="System.Object.Equals(System.Object)"/>.
		/// </summary>
		///#endproperties
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			// Requires the exact boxed type. A Thickness passed as object returns false even
			// though an implicit conversion exists.
			if (obj.GetType() != typeof(InsetsD)) return false;
			return Equals((InsetsD)obj);
		}

		///#beginproperties
		/// <summary>
		///	Overrides <see cref="System.Object.GetHashCode"/>.
		/// </summary>
		///#endproperties
		public override int GetHashCode()
		{
			unchecked
			{
				// Mixes the four side hashes with multiplier 397, in the order top, left, bottom,
				// right. Unchecked lets the multiplication wrap instead of throwing on overflow.
				int result = top.GetHashCode();
				result = (result*397) ^ left.GetHashCode();
				result = (result*397) ^ bottom.GetHashCode();
				result = (result*397) ^ right.GetHashCode();
				return result;
			}
		}

		///#beginproperties
		/// <summary>
		///	Tests for equality between instances.
		/// </summary>
		/// <param name="left">First InsetsD instance.</param>
		/// <param name="right">Second InsetsD instance.</param>
		///#endproperties
		public static bool operator ==(InsetsD left, InsetsD right)
		{
			// Must compare the same four sides as Equals so that "==" and Equals agree. Keep both
			// in step with GetHashCode.
			return left.top == right.top &&
					 left.bottom == right.bottom &&
					 left.left == right.left &&
					 left.right == right.right;
		}

		///#beginproperties
		/// <summary>
		///	Multiplies InsetsD with a factor.
		///	</summary>
		/// <param name="insets">The InsetsD</param>
		/// <param name="factor">The factor</param>
		///#endproperties
		public static InsetsD operator *(InsetsD insets, double factor)
		{
			// Scales every side: (1, 2, 3, 4) * 2 gives (2, 4, 6, 8). The operator below gives the
			// same result with the operands swapped.
			return new InsetsD(insets.Left * factor, insets.Top * factor, insets.Right * factor, insets.Bottom * factor);
		}

		///#beginproperties
		/// <summary>
		///	Multiplies InsetsD with a factor.
		/// </summary>
		/// <param name="factor">The factor</param>
		/// <param name="insets">The InsetsD</param>
		///#endproperties
		public static InsetsD operator *(double factor, InsetsD insets)
		{
			return new InsetsD(insets.Left * factor, insets.Top * factor, insets.Right * factor, insets.Bottom * factor);
		}

		///#beginproperties
		/// <summary>
		///	Divides InsetsD by a divisor.
		/// </summary>
		/// <param name="insets">The InsetsD</param>
		/// <param name="divisor">The divisor</param>
		///#endproperties
		public static InsetsD operator /(InsetsD insets, double divisor)
		{
			// Double division never throws: (4, 0, 2, 2) / 0 gives (+Infinity, NaN, +Infinity,
			// +Infinity).
			return new InsetsD(insets.Left / divisor, insets.Top / divisor, insets.Right / divisor, insets.Bottom / divisor);
		}

		///#beginproperties
		/// <summary>
		///	Tests for inequality between instances.
		/// </summary>
		/// <param name="left">First InsetsD instance.</param>
		/// <param name="right">Second InsetsD instance.</param>
		///#endproperties
		public static bool operator !=(InsetsD left, InsetsD right)
		{
			// Defined through "==", so the two operators can never disagree.
			return !(left == right);
		}

		///#beginproperties
		/// <summary>
		/// Multiplies insets with a factor.
		/// </summary>
		/// <param name="insets">InsetsD instance</param>
		/// <param name="factor">The factor</param>
		///#endproperties
		public static InsetsD MultiplyInsets(InsetsD insets, double factor)
		{
			// Same result as the "*" operator.
			return insets * factor;
		}

		///#beginproperties
		/// <summary>
		/// Divides insets by a factor. 
		/// </summary>
		/// <param name="insets">InsetsD instance</param>
		/// <param name="factor">The factor</param>
		///#endproperties
		public static InsetsD DivideInsets(InsetsD insets, double factor)
		{
			// Same result as the "/" operator, including the division-by-zero behaviour.
			return insets / factor;
		}
	}
}
