// Stand-in for the platform's shortening of paths for display: the folders that a list of paths shares are put as an
// ellipsis, so that each path keeps what tells it from the others.
using System;
using System.IO;
using System.Linq;

namespace JetBrains.Util
{
  public static class EllipsisUtil
  {
    /// <summary>Each path with the leading folders that all the paths share replaced by the ellipsis; a single path, or
    /// paths that share no folder, stay whole.</summary>
    public static string[] CompactPathsSeparately(string ellipsis, string[] paths)
    {
      var separators = new[] {Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar};
      var parts = paths.Select(p => p.Split(separators)).ToArray();
      var shared = 0;
      if (parts.Length > 1)
        while (parts.All(p => shared < p.Length - 1 && string.Equals(p[shared], parts[0][shared], StringComparison.OrdinalIgnoreCase)))
          shared++;
      if (shared == 0 || shared == 1 && parts[0][0].Length == 0) // the empty root of rooted Unix paths is no folder
        return paths.ToArray();
      return parts.Select(p => ellipsis + Path.DirectorySeparatorChar + string.Join(Path.DirectorySeparatorChar.ToString(), p.Skip(shared))).ToArray();
    }
  }
}
