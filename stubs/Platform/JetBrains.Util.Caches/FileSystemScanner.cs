// Stand-in for the platform's file system scanner: it finds the files under the include patterns' folders that an
// include pattern matches and no exclude pattern does, and puts each in a trie by the names of its path, with the
// folders between the pattern's folder and the file.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JetBrains.Util.Caches
{
  public class FileSystemScanner
  {
    private readonly IList<Pattern> myIncludes;
    private readonly IList<Pattern> myExcludes;

    public FileSystemScanner(IEnumerable<Pattern> includes, IEnumerable<Pattern> excludes)
    {
      myIncludes = includes.ToList();
      myExcludes = excludes.ToList();
    }

    public FileSystemTrie Trie { get; } = new FileSystemTrie();

    public void Scan()
    {
      foreach (var folder in myIncludes.Select(pattern => pattern.Folder).Distinct().Where(folder => folder.ExistsDirectory))
        foreach (var file in Directory.EnumerateFiles(folder.FullPath, "*", SearchOption.AllDirectories).Select(FileSystemPath.Parse))
        {
          if (!myIncludes.Any(pattern => pattern.Matches(file)) || myExcludes.Any(pattern => pattern.Matches(file)))
            continue;
          Trie.Add(file, new FileSystemEntryInfo(file, false));
          for (var parent = file.Directory; parent != folder && folder.IsPrefixOf(parent); parent = parent.Directory)
            Trie.Add(parent, new FileSystemEntryInfo(parent, true));
        }
    }

    public class FileSystemTrie : QualifiedNamesTrie<FileSystemEntryInfo>
    {
      internal void Add(FileSystemPath path, FileSystemEntryInfo data) => Add(Names(path), data);

      /// <summary>The node of the path; null when nothing was found there.</summary>
      public ITrieNode FindTrieNode(FileSystemPath path) => FindTrieNode(Names(path));

      private static IEnumerable<string> Names(FileSystemPath path) =>
        path.FullPath.Split(new[] {Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar}, System.StringSplitOptions.RemoveEmptyEntries);
    }
  }
}
