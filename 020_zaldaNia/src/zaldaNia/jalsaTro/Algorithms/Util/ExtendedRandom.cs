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
    /// <summary>
    /// Rejection loop removes modulo bias: a draw is thrown away when its block of n values would
    /// pass int.MaxValue, detected by the sum overflowing negative.
    /// </summary>
    public override int NextInt(int n)
    {
      if (n <= 0)
        throw new System.ArgumentException("n must be positive");
      int num;
      int num2;
      do
      {
        num = Next(31);
        num2 = num%n;
      } while (num - num2 + (n - 1) < 0);
      return num2;
    }
    public virtual int[] SampleWithoutReplacement(int n, int min, int max)
    {
      // max is exclusive; with min 0 and max 5 the range holds 5 values, 0 to 4.
      max--;
      int[] result = null;
      int num = (max - min) + 1;
      // Returns null when n is zero or negative or exceeds the range size, rather than throwing.
      if (num >= n && n > 0)
      {
        int[] array = new int[num];
        result = new int[n];
        int num3 = min;
        int i;
        for (i = 0; i < num; i++)
        {
          array[i] = num3;
          num3++;
        }
        i = 0;
        int num4 = num - 1;
        while (i < n)
        {
          int num5 = NextInt(num4 + 1);
          result[i] = array[num5];
          if (num5 < num4)
          {
            // Partial Fisher-Yates: the picked slot is filled from the shrinking tail so no value
            // repeats.
            array[num5] = array[num4];
          }
          i++;
          num4--;
        }
      }
      return result;
    }

    public virtual bool[] NextBoolArray(int n, int trueCount)
    {
      if (trueCount > n)
        throw new System.Exception("YRandom.getBoolArray( " + n + ", " + trueCount + " )");
      // Null from sampling (trueCount of zero) leaves every entry false.
      int[] array = SampleWithoutReplacement(trueCount, 0, n);
      bool[] array2 = new bool[n];
      if (array != null)
      {
        for (int i = 0; i < array.Length; i++)
          array2[array[i]] = true;
      }
      return array2;
    }

    public virtual int[] DistributeBalls(int bucketCount, int ballCount)
    {
      int[] array = new int[bucketCount];
      for (int i = 0; i < ballCount; i++)
      {
        int num = NextInt(array.Length);
        array[num]++;
      }
      return array;
    }

    public virtual double NextDoubleInRange(double minValue, double maxValue)
    {
      return NextDouble()*(maxValue - minValue) + minValue;
    }

    public virtual int NextIntInRange(int minValue, int maxValue)
    {
      // maxValue is exclusive and must exceed minValue, or NextInt throws.
      return NextInt(maxValue - minValue) + minValue;
    }

    public virtual void Shuffle(object[] a)
    {
      // The first pass swaps with any index; the second, run in the opposite direction, swaps only
      // within the unshuffled part.
      for (int i = 0; i < a.Length; i++)
      {
        int num = NextInt(a.Length);
        object obj2 = a[i];
        a[i] = a[num];
        a[num] = obj2;
      }
      for (int i = a.Length - 1; i >= 0; i--)
      {
        int num = NextInt(i + 1);
        object obj2 = a[num];
        a[num] = a[i];
        a[i] = obj2;
      }
    }
  }
}
