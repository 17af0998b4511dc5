/*
 * Growable set of non-negative integers held as bits, 32 per int word, with bit i in word i/32 at
 * position i%32. m_size is kept as one past the highest set bit: set, setRange and setAll raise
 * it, while both clear methods rescan downward with numberOfLeadingZeros when the top bit goes.
 * Capacity grows through resize in 64-bit steps and is separate from m_size. Equality and
 * cardinality look only at the words covering m_size.
 */
using System;
using System.Text;

namespace Algorithms {
	class BitVector : ICloneable {
		// Initial capacity (in bits) of the vector
		private const int INIT_SIZE = 64;
		// An array used to store the bits
		private int[] m_bits;
		// Number of bits in use
		private int m_size;


		public BitVector() {
			// Two ints give 64 bits of starting capacity; no bit is set yet, so m_size starts at
			// zero.
			m_bits = new int[sizeForBits(INIT_SIZE) /32];
			m_size = 0;
		}

		public BitVector(int nbits) {
			if (nbits<0) {
				throw new ArgumentOutOfRangeException("nbits", nbits, "Argument must be positive.");
			}
			// Just round up to the nearest int.  Handles MaxValue.
			nbits = sizeForBits(nbits) /32;
			// With nbits = 100, sizeForBits gives 128, so 4 words are allocated.
			m_bits = new int[nbits];
			m_size = 0;
		}


		/// <summary>
		/// Rounds a bit count up to a multiple of 64 (1 to 64, 64 to 64, 65 to 128), so arrays
		/// built from it hold an even number of ints.
		/// </summary>
		private static int sizeForBits(int nbits) {
			// Handle boundary conditions:
			if (nbits==int.MaxValue) {
				// Returned as is because adding 63 below would overflow.
				return int.MaxValue;
			}

			// Increment first, then round up to nearest 64.
			return (nbits+64-1) >> 6 << 6;
		}


		/// <returns>Number of bits set</returns>
		public virtual int cardinality() {
			int sum = 0;
			// Only words that can hold bits below m_size are visited; all-zero and all-one words
			// are settled without a population count.
			int numWords = (m_size+32-1) /32;
			for (int i = 0; i<numWords; i++) {
				int x = m_bits[i];

				// If we have no bits set, continue
				if (x==0) {
					continue;
				}

				if (x== -1) {
					sum += 32;
					continue;
				}

				// Otherwise, add the population count.
				sum += bitCount(x);
			}
			return sum;
		}


		/// <summary>
		/// The sign bit is masked off first because &gt;&gt; on int is arithmetic and would smear
		/// it into the sums, then added back through an unsigned shift. For -2 (0xFFFFFFFE) the low
		/// 31 bits give 30 and the sign bit 1, total 31.
		/// </summary>
		private static int bitCount(int v) {
			// Count the sign bit separately:
			int x = v & int.MaxValue;

			// Each step adds neighbouring fields of 1, 2, 4, 8 and 16 bits in parallel until x
			// holds the count of the low 31 bits.
			x = (x & 0x55555555) + ((x>>1) & 0x55555555);
			x = (x & 0x33333333) + ((x>>2) & 0x33333333);
			x = (x & 0x0F0F0F0F) + ((x>>4) & 0x0F0F0F0F);
			x = (x & 0x00FF00FF) + ((x>>8) & 0x00FF00FF);
			x = (x & 0x0000FFFF) + ((x>>16) & 0x0000FFFF);
			return x + (((int) ((uint) v>>31)));
		}

		public virtual void setAll(BitVector other) {
			if (other==this) {
				return;
			}

			if (other.m_size==0) {
				return;
			}

			// The highest bit other can hold decides how far this vector must grow; only words
			// 0..idx of other are read.
			int index = other.m_size-1;
			int idx = index / 32;

			if (idx>=m_bits.Length) {
				resize(index);
			}

			for (int i = 0; i<=idx; i++) {
				m_bits[i] |= other.m_bits[i];
			}
			// OR can only add bits, so m_size becomes the larger of the two.
			m_size = Math.Max(m_size, other.m_size);
		}


		public virtual void clear(int index) {
			if (index<0) {
				throw new IndexOutOfRangeException();
			}
			// A bit at or beyond m_size is already zero, so clearing it does nothing.
			if (index<m_size) {
				int i = index / 32;
				m_bits[i] &= ~(1 << (index%32));

				// If the cleared bit was the top one, m_size is rebuilt from the highest nonzero
				// word at or below i: word 1 = 0b101 has 29 leading zeros, giving 32+32-29 = 35.
				// If no word is nonzero, m_size becomes 0.
				if (m_size==index+1) {
					int j;

					for (j = i; j>=0; j--) {
						int bits = m_bits[j];

						if (bits==0) {
							continue;
						}

						m_size = (j << 5) /*32*/+ 32 - numberOfLeadingZeros(bits);
						return;
					}
					m_size = 0;
				}
			}
		}

		public virtual bool isSet(int index) {
			// A negative index is below any m_size, so it still reaches the throw below.
			if (index>=m_size) {
				return false;
			}
			if (index<0) {
				throw new IndexOutOfRangeException();
			}
			int i = index / 32;
			return (m_bits[i] & (1 << (index%32)))!=0;
		}

		public virtual void set(int index) {
			if (index<0) {
				throw new IndexOutOfRangeException();
			}
			int i = index / 32;

			if (i>m_bits.Length-1) {
				resize(index);
			}
			m_bits[i] |= 1 << (index%32);
			if (index>=m_size) {
				m_size = index+1;
			}
		}

		private void resize(int index) {
			int[] newbits = new int[sizeForBits(index+1) /32];
			if (m_size>0) {
				// Only words covering m_size are copied; the rest of the new array starts at zero.
				System.Array.Copy(m_bits, 0, newbits, 0, (m_size+32-1) /32);
			}
			m_bits = newbits;
		}

		public virtual int size() {
			// Capacity in bits, not the number of set bits and not m_size.
			return m_bits.Length << 5 /*32*/;
		}

		public virtual int length() {
			return m_size;
		}

		public override string ToString() {
			StringBuilder buffer = new StringBuilder(length()+2);
			buffer.Append('{');
			bool someBits = false;

			for (int i = 0; i<m_size; ++i) {
				if (!isSet(i)) {
					continue;
				}

				if (someBits) {
					buffer.Append(", ");
				}

				buffer.Append(i);
				someBits = true;
			}
			buffer.Append('}');
			return buffer.ToString();
		}


		public virtual object Clone() {
			// MemberwiseClone shares m_bits, so a fresh array sized to m_size rounded up to 64
			// bits replaces it; the clone's size() can be smaller than the original's.
			BitVector other = (BitVector)base.MemberwiseClone();

			int len = sizeForBits(m_size) /32;
			other.m_bits = new int[len];
			System.Array.Copy(m_bits, 0, other.m_bits, 0, len);
			other.m_size = m_size;
			return other;
		}


		public override bool Equals(object obj) {
			if (obj==this) {
				return true;
			}
			if (obj is BitVector) {
				BitVector rhs = (BitVector)obj;
				if (m_size==rhs.m_size) {
					// Only the words holding bits below m_size are compared, so differing
					// capacities do not matter.
					for (int i = (m_size+32-1)/32-1; i>=0; i--) {
						if (m_bits[i]!=rhs.m_bits[i]) {
							return false;
						}
					}
					return true;
				}
			}
			return false;
		}


		public virtual int nextSetBit(int index) {
			if (index<0) {
				throw new IndexOutOfRangeException("Index out of range: " + index.ToString());
			}
			if (index>=m_size) {
				return -1;
			}

			int word = index / 32;
			int bit = index % 32;

			if (bit!=0) {
				int curWord = m_bits[word];
				// Masks off bits below index in the first word; for index 35, word 1 keeps bits 3
				// and up.
				curWord &= - 1 << bit;
				if (curWord!=0) {
					return (32 * word) + numberOfTrailingZeros(curWord);
				}
				word++;
			}

			for (int i = word; i<=(m_size-1)/32; ++i) {
				if (m_bits[i]==0) {
					continue;
				}

				return (i*32)+numberOfTrailingZeros(m_bits[i]); 
			}
			return -1;
		}

		/// <summary>
		/// Set bits in the index range [from, to) to 1. </summary>
		/// <param name="from"> starting index to set </param>
		/// <param name="to"> last index (exclusive) to set </param>
		public virtual void setRange(int from, int to) {
			if (from<0) {
				throw new IndexOutOfRangeException();
			}
			if (to<0 || to<from) {
				throw new IndexOutOfRangeException();
			}
			if (to<=from) {
				return;
			}

			// Word indexes and in-word offsets of both ends: from=30, to=70 gives words 0 and 2
			// with offsets 30 and 6.
			int frigw = from / 32;
			int toigw = to / 32;

			if (to-1>=(m_bits.Length) <<5 /*32*/) {
				resize(to-1);
			}

			int tobits = to % 32;
			int fromress = from % 32;

			// Both ends in one word: for from=3, to=10 the low 10 bits ANDed with bits 3 and up
			// set bits 3 to 9.
			if (frigw>=toigw) {
				System.Int32 mask;
				if (tobits>0) {
					mask = (int) (uint.MaxValue >> (32 - tobits & 31)) & (- 1 << fromress);
				} else {
					mask = - 1 << fromress;
				}
				m_bits[frigw] |= mask;
			} else {
				m_bits[frigw] |= - 1 << fromress;

				// When to is a multiple of 32, word toigw holds no bit of the range and is left
				// alone; for to=70 its low 6 bits are set.
				if (tobits>0) {
					m_bits[toigw] |= (int) (uint.MaxValue >> (32 - tobits & 31));
				}

				for (int w = frigw + 1; w<toigw; w++) {
					m_bits[w] = -1;
				}
			}

			if (to>m_size) {
				m_size = to;
			}
		}


		/// <summary>
		/// Clear bits in the index range [from, to). </summary>
		/// <param name="from"> starting index to clear </param>
		/// <param name="to"> last index (exclusive) to clear </param>
		public virtual void clear(int from, int to) {
			if (from<0) {
				throw new IndexOutOfRangeException();
			}
			if (to<0 || to<from) {
				throw new IndexOutOfRangeException();
			}

			// Nothing is set at or above m_size, so the range is clamped to m_size and an empty
			// result returns early.
			if (from>=m_size) {
				return;
			}

			if (to>m_size) {
				to = m_size;
			}

			if (to<=from) {
				return;
			}

			int frigw = from / 32;
			int toigw = to / 32;
			int fromress = from % 32;
			int tobits = to % 32;

			if (frigw>=toigw) {
				// Keeps bits at or above tobits and, when fromress is positive, those below
				// fromress; everything between is cleared.
				System.Int32 mask = - 1 << tobits;
				if (fromress>0) {
					mask |= (int) (uint.MaxValue >> (32 - fromress & 31));
				}
				m_bits[frigw] &= mask;
			} else {
				if (fromress>0) {
					m_bits[frigw] &= (int) (uint.MaxValue >> (32 - fromress & 31));
				} else {
					m_bits[frigw] = 0;
				}

				if (tobits>0) {
					m_bits[toigw] &= - 1 << tobits;
				}

				for (int w = frigw + 1; w<toigw; w++) {
					m_bits[w] = 0;
				}
			}

			// If bits remain above to, the top bit is unchanged; otherwise every bit from `from`
			// upward is zero, so m_size is rebuilt by scanning down from word frigw.
			if (m_size>to) {
				return;
			}

			int j;
			for (j = frigw; j>=0; j--) {
				int word = m_bits[j];
				if (word==0) {
					continue;
				}

				m_size = 32 * j + 32 - numberOfLeadingZeros(word);
				return;
			}
			m_size = 0;
		}

		private static int numberOfLeadingZeros(int v) {
			int orig = v;
			// Branch-free binary search: each step reads the sign of a subtraction through an
			// unsigned shift to test whether the remaining bits fit a narrower window, adding that
			// width to acc. Traced for 5 it returns 29.
			int gaurd = (int) ((uint) (-(int) ((uint) orig>>16))>>16) & 16;
			int acc = 16 - gaurd;

			v = (int) ((uint) v>>(gaurd & 31));
			gaurd = (int) ((uint) (v - 256)>>16) & 8;
			acc += gaurd;
			v <<= gaurd;
			gaurd = (int) ((uint) (v - 4096)>>16) & 4;
			acc += gaurd;
			v <<= gaurd;
			gaurd = (int) ((uint) (v - 16384)>>16) & 2;
			acc += gaurd;
			v = (int) ((uint) (v << gaurd)>>14);
			gaurd = v & ~((int) ((uint) v >>1));
			return acc + 2 - gaurd;
		}

		/// <returns>Number of trailing zeros</returns>
		private static int numberOfTrailingZeros(int v) {
			if (v==0) {
				return 32;
			}

			int acc = 31;
			// Starting from 31, each shift by 16, 8, 4, 2 or 1 that leaves a nonzero value shows
			// the lowest set bit is in the low part, so that many are subtracted. For 8 the
			// subtractions are 16, 8 and 4, giving 3.
			int t = v << 16;
			if (t!=0) {
				acc -= 16;
				v = t;
			}

			t = v << 8;
			if (t!=0) {
				acc -= 8;
				v = t;
			}

			t = v << 4;
			if (t!=0) {
				acc -= 4;
				v = t;
			}

			t = v << 2;
			if (t!=0) {
				acc -= 2;
				v = t;
			}

			t = v << 1;
			if (t!=0) {
				acc--;
			}
			return acc;
		}

		public override int GetHashCode() {
			// An empty array, which Clone makes for a vector with m_size 0, leaves m_size alone as
			// the hash.
			if (m_bits.Length==0) {
				return m_size;
			}
			return m_bits[0] ^ m_size;
		}
	}
}
