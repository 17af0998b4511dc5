namespace qAP9
{
	/// <summary> 
	/// Represents a rectangular area given by its top, left, bottom and right borders.
	/// </summary>
	public class Xhml : System.ICloneable
	{
		public readonly double Qhmh;
		public readonly double EhmP;
		public readonly double AhmR;
		public readonly double GhmG;

		public Xhml(double top, double left, double bottom, double right)
		{
			Qhmh = top;
			AhmR = left;
			GhmG = bottom;
			EhmP = right;
		}

		public override int GetHashCode()
		{
			var r = (int) Qhmh;
			r = (int) (31 * r + AhmR);
			r = (int) (31 * r + GhmG);
			r = (int) (31 * r + EhmP);
			return r;
		}

		public override bool Equals([CanBeNull] object o)
		{
			if (o == this)
				return true;

			if (o is Xhml)
			{
				Xhml that = (Xhml) o;
				return that.AhmR == AhmR && that.GhmG == GhmG && that.EhmP == EhmP && that.Qhmh == Qhmh;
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
			return this.GetType().FullName + "[top=" + Qhmh + ";left=" + AhmR + ";bottom=" + GhmG + ";right=" + EhmP + "]";
		}


		internal static int a(double first, double second)
		{
			return first.CompareTo(second);
		}
	}
}
