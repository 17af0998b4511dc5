namespace qAP9
{
	/// <summary>
	/// Miscellaneous math stuff.
	/// </summary>
	internal class MathUtil
	{
		private MathUtil()
		{
		}

		/// <summary>
		/// Returns the argument to the power of exponent.
		/// </summary>
		/// <param name="value"> the base </param>
		/// <param name="exponent"> the exponent must be non-negative </param>
		/// <returns> the argument to the power of exponent </returns>
		internal static double Power(double value, int exponent)
		{
			while (true)
			{
				switch (exponent)
				{
					case 1:
						return value;
					case 2:
						return value * value;
					case 3:
						return value * value * value;
					case 4:
						return value * value * value * value;
					case 5:
						return value * value * value * value * value;
					case 0:
						return 1;
				}
				if (exponent < 0)
				{
					throw new System.ArgumentException("Negative exponents not allowed");
				}
				if (IsEven((long) exponent))
				{
					value *= value;
					exponent >>= 1;
					continue;
				}
				return value * Power(value * value, (exponent - 1) >> 1);
			}
		}

		/// <summary>
		/// Checks if the specified integer is odd (not even).
		/// </summary>
		/// <param name="value"> the integer to test </param>
		/// <returns> <code>true</code> if it is odd, <code>false</code> otherwise </returns>
		internal static bool IsOdd(long value)
		{
			return (value & 1) == 1;
		}

		/// <summary>
		/// Checks if the specified integer is even (not odd).
		/// </summary>
		/// <param name="value"> the integer to test </param>
		/// <returns> <code>true</code> if it is even, <code>false</code> otherwise </returns>
		internal static bool IsEven(long value)
		{
			return (value & 1) == 0;
		}

		/// <summary>
		/// Calculates standard deviation from the number of samples, the sum of the samples and the
		/// sum of squared samples. Note: potential for cancellation error if the the standard
		/// deviation is close to the average.
		/// </summary>
		/// <param name="samples"> the number of samples </param>
		/// <param name="sum"> the sum of the samples </param>
		/// <param name="sumOfSquares"> the sum of squared samples </param>
		/// <returns> the standard deviation. </returns>
		internal static double StandardDeviation(int samples, double sum, double sumOfSquares)
		{
			if (samples == 0 || samples == 1)
			{
				return 0;
			}
			if (sum == 0 && sumOfSquares == 0)
			{
				return 0;
			}
			double variance = samples * sumOfSquares - sum * sum;
			if (variance < 0)
			{
				return 0;
			}
			double deviation = System.Math.Sqrt(variance / (samples * (samples - 1.0)));
			if (deviation < 1E-3)
			{
				return 0;
			}
			if (double.IsNaN(deviation))
			{
				throw new System.ArgumentException("deviation is NaN");
			}
			return deviation;
		}
	}
}
