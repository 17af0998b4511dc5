// Stand-in for the platform's text forms of a GUID.
using System;

namespace JetBrains.Util
{
  public static class GuidEx
  {
    /// <summary>The GUID in braces, in upper case: {0A1B...}.</summary>
    public static string ToUpperCurlyString(this Guid guid) => guid.ToString("B").ToUpperInvariant();
  }
}
