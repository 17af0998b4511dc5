namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// Number helpers that the layout classes call, written from their callers.
	/// </summary>
	public static class MathUtils
	{
		/// <summary>
		/// A hash code of a double that is the same in every run: its 64-bit pattern folded into 32 bits.
		/// </summary>
		public static int ToDeterministicHashCode(double value)
		{
			long bits = ArrayFactory.DoubleToLongBits(value);
			return (int)(bits ^ (bits >> 32));
		}

		/// <summary>The value as insets, or null where it holds none.</summary>
		public static Geom.Insets AsInsets(object value)
		{
			return value as Geom.Insets;
		}
	}
}
