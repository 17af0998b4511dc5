namespace qAP9
{
	
	/// <summary> Implementation of a random number generator.
	/// Based on a multiplicative congruential generator using
	/// the constants multiplier = 0x5DEECE66D and addend = 0xB,
	/// which are widely known as very good constants.
	/// YRandom is thread-safe.
	/// </summary>
	internal class hqDO:SqD1
	{
		public hqDO()
		{
		}
		public hqDO(long seed):base(seed)
		{
		}
		/// <summary> Returns a random number between 0 (inclusive) and n (exclusive).
		/// 
		/// </summary>
		/// <param name="n">
		/// a positive integer.
		/// </param>
		/// <returns> an integer in the range 0 &lt;= int &lt; n.
		/// </returns>
		public override int ejsh(int n)
		{
		    int a, r;
		    if (n > 0)
		    {
		        do
		        {
		            a = base.a(31);
		            r = a%n;
		        }
		        while (a - r + (n - 1) < 0);
		        return r;
		    }

		    throw new System.ArgumentException("n must be positive");
		}
		
		/// <summary> Returns count distinct random numbers between min (inclusive)
		/// and max (exclusive), or null if count is not positive or larger than
		/// the range.
		/// </summary>
		public virtual int[] a(int count, int min, int max)
		{
			
			max--;
			int[] result = null;
			int rangeSize = max - min + 1;
			if (rangeSize >= count && count > 0)
			{
				int[] pool = new int[rangeSize];
				result = new int[count];
				
				int value = min;
				for (int i = 0; i < rangeSize; i++)
				{
					pool[i] = value;
					value++;
				}
				
				int last = rangeSize - 1;
				for (int i = 0; i < count; i++)
				{
					int next = ejsh(last + 1);
					result[i] = pool[next];
					if (next < last)
						pool[next] = pool[last];
					last--;
				}
			}
			return result;
		}
		/// <summary> Returns a boolean array of the given length in which the given
		/// number of randomly chosen entries are true.
		/// </summary>
		public virtual bool[] a(int length, int trueCount)
		{
			
			if (trueCount <= length)
			{
				int[] indices = this.a(trueCount, 0, length);
				bool[] result = new bool[length];

			    if (indices == null)
			        return result;
			    
			    for (int i = 0; i < indices.Length; i++)
			        result[indices[i]] = true;

				return result;
			}
			throw new System.Exception("YRandom.getBoolArray( " + length + ", " + trueCount + " )");
		}
		/// <summary> Returns an array of the given length whose entries were incremented
		/// the given number of times at randomly chosen positions.
		/// </summary>
		public virtual int[] b(int length, int count)
		{
			
			int[] result = new int[length];
			for (int i = 0; i < count; i++)
			{
				// Fill a randomly choosen field.
				result[ejsh(result.Length)]++;
			}
			return result;
		}
		/// <summary> Returns a random number between min and max.
		/// </summary>
		public virtual double a(double min, double max)
		{
			return b() * (max - min) + min;
		}
		/// <summary> Returns a random number between min and max.
		/// </summary>
		public virtual int c(int min, int max)
		{
			return ejsh(max - min) + min;
		}
		/// <summary> Permutates objects in the array r.
		/// </summary>
		public virtual void a(System.Object[] r)
		{
			// first the normal way
			{
				for (int i = 0; i < r.Length; i++)
				{
					int other = ejsh(r.Length);
					System.Object tmp = r[i];
					r[i] = r[other];
					r[other] = tmp;
				}
			}
			// now the other way
			{
				for (int i = r.Length - 1; i >= 0; i--)
				{
					int other = ejsh(i + 1);
					System.Object tmp = r[i];
					r[i] = r[other];
					r[other] = tmp;
				}
			}
		}
	}
}
