namespace zaldaNia.jalsaTro.Util
{
	/// <summary>A growing set of non-negative ints, kept as bits.</summary>
	public sealed class BitSet
	{
		private ulong[] words;

		public BitSet(int size)
		{
			words = new ulong[(System.Math.Max(size, 1) + 63) / 64];
		}

		public void Set(int index)
		{
			Grow(index);
			words[index >> 6] |= 1UL << (index & 63);
		}

		public void Clear(int index)
		{
			if ((index >> 6) < words.Length)
			{
				words[index >> 6] &= ~(1UL << (index & 63));
			}
		}

		/// <summary>Sets the bits from <paramref name="from"/> up to, not including, <paramref name="to"/>.</summary>
		public void Set(int from, int to)
		{
			for (int i = from; i < to; i++)
			{
				Set(i);
			}
		}

		/// <summary>Clears the bits from <paramref name="from"/> up to, not including, <paramref name="to"/>.</summary>
		public void Clear(int from, int to)
		{
			for (int i = from; i < to; i++)
			{
				Clear(i);
			}
		}

		/// <summary>Whether the bit is set.</summary>
		public bool Get(int index)
		{
			return (index >> 6) < words.Length && (words[index >> 6] & (1UL << (index & 63))) != 0;
		}

		/// <summary>The number of set bits.</summary>
		public int Cardinality()
		{
			int count = 0;
			for (int i = NextSetBit(0); i >= 0; i = NextSetBit(i + 1))
			{
				count++;
			}
			return count;
		}

		/// <summary>The first set bit at or after <paramref name="from"/>, or -1.</summary>
		public int NextSetBit(int from)
		{
			for (int i = from; (i >> 6) < words.Length; i++)
			{
				if ((words[i >> 6] & (1UL << (i & 63))) != 0)
				{
					return i;
				}
			}
			return -1;
		}

		private void Grow(int index)
		{
			if ((index >> 6) >= words.Length)
			{
				System.Array.Resize(ref words, System.Math.Max(words.Length * 2, (index >> 6) + 1));
			}
		}
	}
}
