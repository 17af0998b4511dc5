// Stand-in for the platform's file pattern: a wildcard under a folder, where "**" spans folders, "*" and "?" stay within
// a name.
using System.Text;
using System.Text.RegularExpressions;

namespace JetBrains.Util.Caches
{
  public class Pattern
  {
    private readonly Regex myRegex;

    public Pattern(FileSystemPath folder, string wildcard)
    {
      Folder = folder;
      var regex = new StringBuilder("^");
      for (var i = 0; i < wildcard.Length; i++)
      {
        if (wildcard[i] == '*' && i + 1 < wildcard.Length && wildcard[i + 1] == '*')
        {
          var slash = i + 2 < wildcard.Length && wildcard[i + 2] == '/';
          regex.Append(slash ? "(.*/)?" : ".*");
          i += slash ? 2 : 1;
        }
        else if (wildcard[i] == '*')
          regex.Append("[^/]*");
        else if (wildcard[i] == '?')
          regex.Append("[^/]");
        else
          regex.Append(Regex.Escape(wildcard[i].ToString()));
      }
      myRegex = new Regex(regex.Append('$').ToString());
    }

    public FileSystemPath Folder { get; }

    /// <summary>True for a path under the folder that the wildcard matches.</summary>
    public bool Matches(FileSystemPath path)
    {
      if (!Folder.IsPrefixOf(path) || path == Folder)
        return false;
      return myRegex.IsMatch(path.ConvertToRelativePath(Folder).FullPath.Replace('\\', '/'));
    }
  }
}
