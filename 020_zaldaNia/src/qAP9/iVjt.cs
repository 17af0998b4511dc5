/*
 * Holds an integer as a long when possible and as the big-integer type XV1N otherwise. Arithmetic
 * uses long math only when operand bounds rule out overflow, and otherwise goes through XV1N
 * forms, built lazily and cached in pVj8. A result built from an XV1N returns to the long form
 * whenever Vjew holds on it.
 */
using System;

namespace qAP9
{
	internal class iVjt : qVjf
	{
		internal iVjt(long d)
		{
			this.pVj8 = null;
			this.uVjs = true;
			this.nVja = d;
			this.sign = ((d != 0L) ? ((d > 0L) ? 1 : -1) : 0);
		}

		internal iVjt(XV1N A_0)
		{
			this.pVj8 = A_0;
			if (A_0.Vjew())
			{
				this.uVjs = true;
				this.nVja = A_0.e();
				this.sign = ((this.nVja != 0L) ? ((this.nVja > 0L) ? 1 : -1) : 0);
				return;
			}
			// In the big form nVja and sign carry no value, so the sign queries c and Ij5T ask
			// pVj8 instead.
			this.uVjs = false;
			this.nVja = 1L;
			this.sign = 0;
		}

		private XV1N ToBigValue()
		{
			if (this.pVj8 == null)
			{
				this.pVj8 = XV1N.b(this.nVja);
			}
			return this.pVj8;
		}

		internal virtual int c()
		{
			if (this.pVj8 != null)
			{
				return this.pVj8.c();
			}
			return this.sign;
		}

		public virtual qVjf Rj59(qVjf A_0)
		{
			iVjt other = (iVjt)A_0;
			if (this.uVjs && other.uVjs)
			{
				// Adding values of opposite sign cannot overflow. With equal signs, both
				// magnitudes must stay below 2^62-1 so that the sum fits in a long.
				if (this.sign != other.sign)
				{
					return new iVjt(this.nVja + other.nVja);
				}
				if (this.sign > 0 && this.nVja < 4611686018427387903L && other.nVja < 4611686018427387903L)
				{
					return new iVjt(this.nVja + other.nVja);
				}
				if (this.sign < 0 && this.nVja > -4611686018427387903L && other.nVja > -4611686018427387903L)
				{
					return new iVjt(this.nVja + other.nVja);
				}
			}
			return new iVjt(this.ToBigValue().a(other.ToBigValue()));
		}

		public virtual qVjf Mj5U(qVjf A_0)
		{
			iVjt other = (iVjt)A_0;
			if (this.uVjs && other.uVjs)
			{
				// Subtracting values of equal sign cannot overflow; otherwise the same 2^62-1
				// bounds keep the difference in range.
				if (this.sign == other.sign)
				{
					return new iVjt(this.nVja - other.nVja);
				}
				if (this.sign > 0 && this.nVja < 4611686018427387903L && other.nVja > -4611686018427387903L)
				{
					return new iVjt(this.nVja - other.nVja);
				}
				if (this.sign < 0 && this.nVja > -4611686018427387903L && other.nVja < 4611686018427387903L)
				{
					return new iVjt(this.nVja - other.nVja);
				}
			}
			return new iVjt(this.ToBigValue().b(other.ToBigValue()));
		}

		public virtual qVjf Bj5F(qVjf A_0)
		{
			iVjt other = (iVjt)A_0;
			// A value with k leading zeros has at most 64-k significant bits, so a leading-zero
			// sum above 64 keeps the product under 64 bits and inside a long.
			if (this.uVjs && other.uVjs && this.LeadingZeroCount() + other.LeadingZeroCount() > 64)
			{
				return new iVjt(this.nVja * other.nVja);
			}
			return new iVjt(this.ToBigValue().c(other.ToBigValue()));
		}

		/// <summary>
		/// Counts the leading zeros of the magnitude by binary search and caches them in EVjI,
		/// where -1 means not yet computed. Example: for 5 the 32, 16, 8 and 4 steps are skipped,
		/// the 2 step leaves count 62 and value 1, and 62-1 gives 61.
		/// </summary>
		private int LeadingZeroCount()
		{
			if (this.EVjI >= 0)
			{
				return this.EVjI;
			}
			long value = Math.Abs(this.nVja);
			if (value == 0L)
			{
				this.EVjI = 64;
				return this.EVjI;
			}
			int count = 64;
			long shifted = value >> 32;
			if (shifted != 0L)
			{
				count -= 32;
				value = shifted;
			}
			shifted = value >> 16;
			if (shifted != 0L)
			{
				count -= 16;
				value = shifted;
			}
			shifted = value >> 8;
			if (shifted != 0L)
			{
				count -= 8;
				value = shifted;
			}
			shifted = value >> 4;
			if (shifted != 0L)
			{
				count -= 4;
				value = shifted;
			}
			shifted = value >> 2;
			if (shifted != 0L)
			{
				count -= 2;
				value = shifted;
			}
			shifted = value >> 1;
			this.EVjI = (shifted != 0L) ? (count - 2) : (int)(count - value);
			return this.EVjI;
		}

		public virtual int Ij5T()
		{
			if (!this.uVjs)
			{
				return this.ToBigValue().c();
			}
			return this.sign;
		}

		public virtual qVjf Sj50()
		{
			if (!this.uVjs)
			{
				return new iVjt(this.ToBigValue().a());
			}
			return new iVjt(-this.nVja);
		}

		public virtual int Aj56(object A_0)
		{
			iVjt other = (iVjt)A_0;
			if (!this.uVjs)
			{
				return this.ToBigValue().d(other.ToBigValue());
			}
			if (!other.uVjs)
			{
				return this.ToBigValue().d(other.ToBigValue());
			}
			return aA0I.uA6H(this.nVja, other.nVja);
		}

		public virtual double JuAY()
		{
			if (this.uVjs)
			{
				return (double)this.nVja;
			}
			// Converting a huge XV1N may throw; the result is then clamped by sign to the most
			// negative or most positive finite double.
			try
			{
				return this.ToBigValue().d();
			}
			catch (Exception)
			{
				if (this.ToBigValue().c() == -1)
				{
					return double.MinValue;
				}
				return double.MaxValue;
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			if (!(obj is iVjt))
			{
				return false;
			}
			iVjt other = (iVjt)obj;
			// Both constructors store any value for which Vjew holds as a long, so differing forms
			// mean differing values.
			if (this.uVjs != other.uVjs)
			{
				return false;
			}
			if (this.uVjs)
			{
				return this.nVja == other.nVja;
			}
			return this.ToBigValue().Equals(other.ToBigValue());
		}

		public override int GetHashCode()
		{
			return this.ToBigValue().GetHashCode();
		}

		public override string ToString()
		{
			if (this.uVjs)
			{
				return this.nVja.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				XV1N bigValue = this.ToBigValue();
				return bigValue.ToString();
			}
		}

		internal XV1N pVj8;

		internal readonly bool uVjs;

		internal readonly long nVja;

		private readonly int sign;

		internal int EVjI = -1;
	}
}
