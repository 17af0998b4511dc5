/*
 * Holds four read-only border values with value semantics. Equals compares all four exactly,
 * GetHashCode folds them with multiplier 31, Clone makes a memberwise copy, and ToString lists
 * them after the runtime type name.
 */
namespace qAP9
{
	/// <summary> 
	/// Represents a rectangular area given by its top, left, bottom and right borders.
	/// </summary>
	public class Insets : System.ICloneable
	{
		public readonly double Top;
		public readonly double Right;
		public readonly double Left;
		public readonly double Bottom;

		public Insets(double top, double left, double bottom, double right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}

		public override int GetHashCode()
		{
			// Each step truncates to int, so insets differing only in fractions share a hash; for
			// example, top 1.2 and top 1.7 with the other sides equal give the same value.
			var r = (int) Top;
			r = (int) (31 * r + Left);
			r = (int) (31 * r + Bottom);
			r = (int) (31 * r + Right);
			return r;
		}

		public override bool Equals([CanBeNull] object o)
		{
			if (o == this)
				return true;

			if (o is Insets)
			{
				Insets that = (Insets) o;
				return that.Left == Left && that.Bottom == Bottom && that.Right == Right && that.Top == Top;
			}

			return false;
		}

		[NotNull]
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}

		[NotNull]
		public override System.String ToString()
		{
			return this.GetType().FullName + "[top=" + Top + ";left=" + Left + ";bottom=" + Bottom + ";right=" + Right + "]";
		}


		internal static int a(double first, double second)
		{
			return first.CompareTo(second);
		}
	}
}
