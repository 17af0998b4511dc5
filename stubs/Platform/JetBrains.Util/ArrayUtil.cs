// Stand-in for the platform's array helpers.
using System.Collections.Generic;
using System.Text;

namespace JetBrains.Util
{
  public static class ArrayUtil
  {
    /// <summary>Upper-case hex digits, two per byte.</summary>
    public static string ToHexString(byte[] bytes)
    {
      var sb = new StringBuilder(bytes.Length * 2);
      foreach (var b in bytes)
        sb.Append(b.ToString("X2"));
      return sb.ToString();
    }

    /// <summary>Both arrays have the same length and equal items in the same order.</summary>
    public static bool Equals<T>(T[] a, T[] b)
    {
      if (a == null || b == null)
        return a == b;
      if (a.Length != b.Length)
        return false;
      var comparer = EqualityComparer<T>.Default;
      for (var i = 0; i < a.Length; i++)
        if (!comparer.Equals(a[i], b[i]))
          return false;
      return true;
    }
  
    /// <summary>A hash of the items, in their order.</summary>
    public static int GetHashCode<T>(T[] items)
    {
      unchecked
      {
        var hash = 17;
        foreach (var item in items)
          hash = hash * 31 + (item == null ? 0 : item.GetHashCode());
        return hash;
      }
    }
}
}
