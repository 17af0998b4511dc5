namespace zaldaNia.jalsaTro.Util.Geom {
	/// <summary>
	/// Insets represent an enclosing border around a rectangular area in
	/// 2D. (an Insets is a 'frame').<br/>
	/// Class parallel to java.awt.Insets, but with doubles as internal
	/// representation.
	/// </summary>
	public class Insets : System.ICloneable { 
		//the values of the insets for each direction
		public double top;
		/// <summary>
		/// These fields are public and mutable; any holder of a reference can change them.
		/// </summary>
		public double left;
		public double bottom;
		public double right;

		/// <summary>
		/// Creates a new Insets with the given parameters.
		/// </summary>
		/// <param name="top">the top inset.</param>
		/// <param name="left">the left inset.</param>
		/// <param name="bottom">the bottom inset</param>
		/// <param name="right">the right inset</param>
		public Insets(double top, double left, double bottom, double right) {
			this.Assign(top, left, bottom, right);
		}

		/// <summary>
		/// Determines whether the specified object is equal to this Insets.
		/// </summary>
		/// <param name="o">the object to be compared.</param>
		/// <returns>true iff the object specified is both an Insets, and has the same values for the <see cref="Insets.top"/>,<see cref="Insets.left"/>,<see cref="Insets.bottom"/>,<see cref="Insets.right"/> fields as this Insets.</returns> 
		/// <seealso cref="System.Object.Equals(object)"/>
		/// <seealso cref="top"/>
		/// <seealso cref="left"/>
		/// <seealso cref="bottom"/>
		/// <seealso cref="right"/>
		public override bool Equals(object o) {
			if(o == this) {
				return true;
			}
			if(o is Insets) {
				Insets i = (Insets) o;
				// Exact comparison on all four sides.
				if(i.right == this.right) {
					if(i.bottom == this.bottom) {
						if(i.top == this.top) {
							if(i.left == this.left) {
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		public virtual object Clone() {
			// A shallow copy is enough here, because all fields are doubles.
			return MemberwiseClone();
		}
		/// <summary>
		/// Gets the hashcode of this Insets.
		/// </summary>
		/// <returns>the hashcode of this Insets.</returns>
		/// <seealso cref="System.Object.GetHashCode()"/>
		public override int GetHashCode() {
			int sum;
			// Each side is truncated to int as it is folded in, so fractional parts barely matter.
			// For example, (1.2, 2, 3, 4) and (1.9, 2, 3, 4) both give 31*(31*(31*1+2)+3)+4 =
			// 31810.
			sum = (int) this.top;
			sum = (int) (31 * sum + left);
			sum = (int) (31 * sum + bottom);
			sum = (int) (31 * sum + right);
			return sum;
		}

		/// <summary>
		/// Return a human-readable representation of this instance
		/// </summary>
		public override string ToString() {
			return(GetType().FullName + "[top=" + this.top + ";left=" + this.left + ";bottom=" + this.bottom + ";right=" + this.right + ']');
		}

		/// <summary>
		/// Sets the values of this Insets.
		/// </summary>
		/// <param name="top">the new top insets.</param>
		/// <param name="left">the new left insets.</param>
		/// <param name="bottom">the new bottom insets.</param>
		/// <param name="right">the new right insets.</param>
		public virtual void Set(double top, double left, double bottom, double right) {
			this.Assign(top, left, bottom, right);
		}

		/// <summary>
		/// Sets the variables of this instance.
		/// </summary>
		/// <param name="t">the new value for top.</param>
		/// <param name="l">the new value for left.</param>
		/// <param name="b">the new value for bottom.</param>
		/// <param name="r">the new value for right.</param>
		private void Assign(double t, double l, double b, double r) {
			top = t;
			left = l;
			bottom = b;
			right = r;
		}
		
		/// <summary> This method is equivalent to java.lang.Double.compare.
		/// </summary>
		internal static int CompareValues(double d1, double d2) {
			// Double.CompareTo orders NaN below every other value and treats NaN as equal to NaN.
			return d1.CompareTo(d2);
		}
	}
}
