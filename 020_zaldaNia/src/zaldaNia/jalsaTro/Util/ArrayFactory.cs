using System;

namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// Creates arrays whose element type is known only at run time.
	/// </summary>
	public static class ArrayFactory
	{
		/// <summary>Whether the algorithms' debug checks throw (see AlgorithmException); off unless set.</summary>
		public static bool DebugMode { get; set; }

		/// <summary>The value of <see cref="DebugMode"/>.</summary>
		public static bool IsDebugMode()
		{
			return DebugMode;
		}

		/// <summary>A new array of the given element type and length.</summary>
		public static Array AsInsets(Type elementType, int length)
		{
			return Array.CreateInstance(elementType, length);
		}

		/// <summary>
		/// The whole part of a double as an int: NaN gives 0, and values beyond the range of int give its
		/// bounds.
		/// </summary>
		public static int ToInt(double value)
		{
			if (double.IsNaN(value))
			{
				return 0;
			}
			return value >= int.MaxValue ? int.MaxValue : value <= int.MinValue ? int.MinValue : (int)value;
		}

		/// <summary>The whole part of a double as an int, as <see cref="ToInt"/> gives it.</summary>
		public static int AsInsets(double value)
		{
			return ToInt(value);
		}

		/// <summary>An array of arrays of the given element type: length arrays of innerLength elements each.</summary>
		public static Array CreateJaggedArray(Type elementType, int length, int innerLength)
		{
			Array result = Array.CreateInstance(elementType.MakeArrayType(), length);
			for (int i = 0; i < length; i++)
			{
				result.SetValue(Array.CreateInstance(elementType, innerLength), i);
			}
			return result;
		}

		/// <summary>The current time in milliseconds.</summary>
		public static long CurrentTime()
		{
			return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		}

		/// <summary>The 64-bit pattern of a double.</summary>
		public static long DoubleToLongBits(double value)
		{
			return BitConverter.DoubleToInt64Bits(value);
		}

		/// <summary>The 64-bit pattern of a double, as <see cref="DoubleToLongBits"/> gives it.</summary>
		public static long f(double value)
		{
			return DoubleToLongBits(value);
		}
	}
}
