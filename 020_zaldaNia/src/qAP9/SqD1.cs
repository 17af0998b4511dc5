namespace qAP9
{
	using System;
	
	/// <summary> Implementation of a random number generator.
	/// Based on a multiplicative congruential generator using
	/// the constants multiplier = 0x5DEECE66D and addend = 0xB,
	/// which are widely known as very good constants.
	/// YRandom is thread-safe.
	/// </summary>
	internal class SqD1
	{
		/// <summary> This field hold the number used by the random number
		/// generator.
		/// </summary>
		private long state;
		
		public SqD1()
		{
			state = gqw7.d();
		}
		
		/// <summary> Instantiate a random number generator with seed num.</summary>
		public SqD1(long seed)
		{
			a(seed);
		}
		
		/// <summary> generates a random number with at most bits random bits.</summary>
		protected virtual int a(int bits)
		{
			lock (this)
			{
				state = state * 25214903917L + 11L & 281474976710655L;
				return (int) (state >> (48 - bits & 63));
			}
		}
		
		public virtual int a()
		{
			return a(32);
		}
		
		public virtual int ejsh(int n)
		{
			if (n <= 0)
				throw new System.ArgumentException("n must be greater than 0");
			// if n is power of two
			if ((n & - n) == n)
				return (int) ((n * (long) a(31)) >> 31);
			// else non power of two
			int r, v;
			do 
			{
				v = a(31);
				r = v % n;
			}
			while (v - r + (n - 1) < 0);
			return r;
		}
		/// <summary> generates a random number between 0.0d and 1.0d exclusive</summary>
		public virtual double b()
		{
			return (((long) a(26) << 27) + a(27)) / 9007199254740992.0;
		}
		/// <summary> generates a random number between 0.0f and 1.0f exclusive.</summary>
		public virtual float c()
		{
			return a(24) / ((float) (1 << 24));
		}
		/// <summary> generates a random boolean.</summary>
		public virtual bool d()
		{
			return a(1) != 0;
		}
		
		/// <summary> Sets the seed for this random number generator.</summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(System.Int64 seed)
		{
			lock (this)
			{
				state = (seed ^ 25214903917L) & 281474976710655L;
			}
		}
	}
}
