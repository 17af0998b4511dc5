using System;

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

		/// <summary>The current time in milliseconds.</summary>
		public static long CurrentTimeMillis()
		{
			return ArrayFactory.CurrentTime();
		}

		/// <summary>The nearest whole number, halves rounded up.</summary>
		public static double Round(double value)
		{
			return Math.Floor(value + 0.5);
		}

		/// <summary>The whole part of the value as an int, clamped to the int range; NaN gives 0.</summary>
		/// <summary>-1, 0 or 1 as value is negative, zero (or NaN) or positive.</summary>
		public static int Sign(double value)
		{
			return value > 0 ? 1 : value < 0 ? -1 : 0;
		}

		public static int ToInt32(IConvertible value)
		{
			return Convert.ToInt32(value);
		}

		public static sbyte ToSByte(IConvertible value)
		{
			return Convert.ToSByte(value);
		}

		public static double ToDouble(IConvertible value)
		{
			return Convert.ToDouble(value);
		}

		/// <summary>The long nearest below value, clamped to the long range.</summary>
		public static long ToLong(double value)
		{
			if (double.IsNaN(value))
			{
				return 0;
			}
			return value >= long.MaxValue ? long.MaxValue : value <= long.MinValue ? long.MinValue : (long)value;
		}

		/// <summary>The smallest whole number not below the value, as an int (as <see cref="ToInt"/> bounds it).</summary>
		public static int Ceil(double value)
		{
			return ToInt(System.Math.Ceiling(value));
		}

		public static int ToInt(double value)
		{
			if (double.IsNaN(value))
			{
				return 0;
			}
			return value >= int.MaxValue ? int.MaxValue : value <= int.MinValue ? int.MinValue : (int) value;
		}

		/// <summary>The value as insets, or null where it holds none.</summary>
		public static Geom.Insets AsInsets(object value)
		{
			return value as Geom.Insets;
		}
	}
}
