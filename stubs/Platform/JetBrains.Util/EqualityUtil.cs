// Stand-in for the platform's equality helper that compares collections by their items.
using System.Collections;
using System.Linq;

namespace JetBrains.Util
{
  public static class EqualityUtil
  {
    /// <summary>Equal values, or two collections (strings aside) whose items are equal in the same order.</summary>
    public static bool CleverEquals(this object value, object other)
    {
      if (Equals(value, other))
        return true;
      if (value is string || other is string || !(value is IEnumerable items) || !(other is IEnumerable otherItems))
        return false;
      return items.Cast<object>().SequenceEqual(otherItems.Cast<object>(), new CleverComparer());
    }

    private sealed class CleverComparer : System.Collections.Generic.IEqualityComparer<object>
    {
      public new bool Equals(object x, object y) => x.CleverEquals(y);

      public int GetHashCode(object obj) => 0;
    }
  }
}
