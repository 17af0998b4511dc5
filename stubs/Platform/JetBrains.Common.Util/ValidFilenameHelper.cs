// Stand-in for the profilers' helper that makes a text fit to be a file name.
using System.IO;
using System.Linq;

namespace JetBrains.Common.Util
{
  public static class ValidFilenameHelper
  {
    /// <summary>The text with each character that a file name may not hold replaced by '_'.</summary>
    public static string BuildValidFileName(string text)
    {
      var invalid = Path.GetInvalidFileNameChars().Concat(new[] {'<', '>', ':', '"', '/', '\\', '|', '?', '*'}).ToArray();
      return new string(text.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
    }
  }
}
