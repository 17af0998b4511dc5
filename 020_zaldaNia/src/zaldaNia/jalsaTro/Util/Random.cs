namespace zaldaNia.jalsaTro.Util
{
  using System;

  /// <summary>
  /// Pseudo random number generator whose values depend only on the seed.
  /// This doesn't aim to be "random", just an arbitrary distribution bucket
  /// that depends only on a series of seed values and the
  /// value to be distributed.
  /// </summary>
  public class Random  {
    /// <summary>
    /// Only the low 48 bits are ever used; both the seed setter and Next mask the state to 48 bits.
    /// </summary>
    private long state;

    /// <summary>Creates a new random number generator with a default seed.</summary>
    public Random(){
      // With no seed, the current time is used directly, without the scrambling that the Seed
      // setter applies.
      this.state = ArrayFactory.CurrentTime();
    }

    /// <summary>Creates a new random number generator using a single long seed.</summary>
    /// <param name="seed">the initial seed</param>
    public Random(long seed){
      Seed = seed;
    }

    /// <summary>Generates the next pseudorandom number.</summary>
    protected virtual int Next(int bits){
      // The lock makes the read-update-return step atomic when one instance is shared by several
      // threads.
      lock(this){
        // This is a linear congruential step modulo 2^48; the top bits of the new state are
        // returned, so Next(31) yields a value from 0 to 2^31 - 1.
        state = (state * 0x5DEECE66DL + 0xBL) & ((1L << 48) - 1);
        return (int)(state >> (48 - bits));
      }
    }

    /// <summary>Returns a random int.</summary>
    /// <returns>any int</returns>
    public virtual int NextInt(){
      return Next(32);
    }

    /// <summary>Returns a random int in between 0 &lt;= int &lt; n.</summary>
    /// <param name="n">the upper bound</param>
    public virtual int NextInt(int n){
      if(n <= 0)
        throw new ArgumentException("n must be greater than 0");

      // For a power of two, scaling the top 31 bits gives an exact uniform result; for example, n
      // = 8 keeps the top 3 bits.
      if ((n & -n) == n)  // i.e., n is a power of 2
        return (int)((n * (long)Next(31)) >> 31);

      int bits, val;
      do {
        bits = Next(31);
        val = bits % n;
      } while(bits - val + (n-1) < 0);
      return val;
    }

    /// <summary>Returns a random double in the range of 0.0 to 1.0</summary>
    public virtual double NextDouble()
    {
      // 26 + 27 bits form a 53-bit integer, which is divided by 2^53 to give a double in [0, 1).
      return (((long)Next(26) << 27) + Next(27)) / (double)(1L << 53);
    }

    /// <summary>Generates a random float value.</summary>
    public virtual float NextFloat(){
      // 24 random bits divided by 2^24 give a float in [0, 1).
      return Next(24) / ((float)(1 << 24));
    }

    /// <summary>Generates a random bool value.</summary>
    public virtual bool NextBool(){
      return Next(1) != 0;
    }

    /// <summary>Sets the seed of this random number generator using a single long seed. </summary>
    public virtual long Seed
    {
      set{
        lock(this){
          // XOR with the multiplier scrambles the seed, so equal seeds always produce equal
          // sequences.
          state = (value ^ 0x5DEECE66DL) & ((1L << 48) - 1);
        }
      }
    }
  }
}
