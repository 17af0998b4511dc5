/*
 * Extends the base random generator with a bounded integer draw and helpers built on it: sampling
 * distinct integers, boolean arrays with a fixed number of true entries, random bucket counts,
 * range draws and shuffling. Every integer helper goes through NextInt, so they all share its
 * rejection rule.
 */
using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
  public class ExtendedRandom : zaldaNia.jalsaTro.Util.Random
  {
    public ExtendedRandom()
    {
    }
    public ExtendedRandom(long seed)
      : base(seed)
    {
    }
    public override int NextInt(int n)
    {
      if (n <= 0)
        throw new System.ArgumentException("n must be positive");
      int bits;
      int value;
      do
      {
        bits = Next(31);
        value = bits%n;
      } while (bits - value + (n - 1) < 0);
      return value;
    }
    public virtual int[] SampleWithoutReplacement(int n, int min, int max)
    {
      // max is exclusive; after the decrement the range is min..max inclusive, so min 0 and max 5
      // give a pool of 0..4.
      max--;
      int[] result = null;
      int rangeSize = (max - min) + 1;
      // Returns null when n is zero or negative or larger than the range.
      if (rangeSize >= n && n > 0)
      {
        int[] pool = new int[rangeSize];
        result = new int[n];
        int nextValue = min;
        int i;
        for (i = 0; i < rangeSize; i++)
        {
          pool[i] = nextValue;
          nextValue++;
        }
        i = 0;
        int last = rangeSize - 1;
        while (i < n)
        {
          // The chosen slot is refilled with the last live value and the live part of the pool
          // shrinks by one, so no value is picked twice.
          int pick = NextInt(last + 1);
          result[i] = pool[pick];
          if (pick < last)
          {
            pool[pick] = pool[last];
          }
          i++;
          last--;
        }
      }
      return result;
    }

    public virtual bool[] NextBoolArray(int n, int trueCount)
    {
      if (trueCount > n)
        throw new System.Exception("YRandom.getBoolArray( " + n + ", " + trueCount + " )");
      // A trueCount of 0 gives null indices, which leaves every flag false.
      int[] trueIndices = SampleWithoutReplacement(trueCount, 0, n);
      bool[] flags = new bool[n];
      if (trueIndices != null)
      {
        for (int i = 0; i < trueIndices.Length; i++)
          flags[trueIndices[i]] = true;
      }
      return flags;
    }

    public virtual int[] DistributeBalls(int bucketCount, int ballCount)
    {
      int[] buckets = new int[bucketCount];
      for (int i = 0; i < ballCount; i++)
      {
        int bucket = NextInt(buckets.Length);
        buckets[bucket]++;
      }
      return buckets;
    }

    public virtual double NextDoubleInRange(double minValue, double maxValue)
    {
      return NextDouble()*(maxValue - minValue) + minValue;
    }

    public virtual int NextIntInRange(int minValue, int maxValue)
    {
      // maxValue is exclusive; NextInt throws unless maxValue is greater than minValue.
      return NextInt(maxValue - minValue) + minValue;
    }

    public virtual void Shuffle(object[] a)
    {
      // The first pass swaps with any index; the second, run in the opposite direction, swaps only
      // within the unshuffled part.
      for (int i = 0; i < a.Length; i++)
      {
        int j = NextInt(a.Length);
        object swap = a[i];
        a[i] = a[j];
        a[j] = swap;
      }
      for (int i = a.Length - 1; i >= 0; i--)
      {
        int j = NextInt(i + 1);
        object swap = a[j];
        a[j] = a[i];
        a[i] = swap;
      }
    }
  }
}
