/*
 * Builds keys from ordered parts, so that several values together can key a dictionary or hash
 * set.
 */
using System;

namespace zaldaNia
{
  /// <summary>
  /// Makes keys of several parts: two keys are equal when their parts are equal, in the same order.
  /// </summary>
  internal static class KeyFactory
  {
    internal static object Create(params object[] parts)
    {
      return new CompositeKey(parts);
    }

    private sealed class CompositeKey
    {
      private readonly object[] parts;

      internal CompositeKey(object[] parts)
      {
        this.parts = parts;
      }

      public override bool Equals(object obj)
      {
        var other = obj as CompositeKey;
        if (other == null || other.parts.Length != parts.Length)
        {
          return false;
        }
        for (int i = 0; i < parts.Length; i++)
        {
          // This calls the static object.Equals, so two null parts match and otherwise the part's
          // own Equals decides.
          if (!Equals(parts[i], other.parts[i]))
          {
            return false;
          }
        }
        return true;
      }

      public override int GetHashCode()
      {
        int hash = 17;
        foreach (object part in parts)
        {
          // For parts (a, b) the hash is (17*31 + h(a))*31 + h(b), and a null part adds 0, so
          // order changes the hash.
          hash = hash * 31 + (part == null ? 0 : part.GetHashCode());
        }
        return hash;
      }
    }
  }
}
