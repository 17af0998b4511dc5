namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>Array helpers that the layerers call, written from their callers.</summary>
	internal static class VectorNormalizer
	{
		/// <summary>Sets every element of the array to the value.</summary>
		public static void Fill(int[] array, int value)
		{
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = value;
			}
		}
	}
}
