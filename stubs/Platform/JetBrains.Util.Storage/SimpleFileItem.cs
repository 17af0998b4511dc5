// Stand-in for the platform's file item: a file's name and its content, held in memory.
using System.IO;

namespace JetBrains.Util.Storage
{
  public class SimpleFileItem
  {
    private readonly RelativePath myRelativePath;
    private readonly Stream myContent;

    public SimpleFileItem(RelativePath relativePath, Stream content)
    {
      myRelativePath = relativePath;
      myContent = content;
    }

    /// <summary>The file on disk, named by its file name, its content read at once.</summary>
    public static SimpleFileItem CreateFromDisk(FileSystemPath path) =>
      new SimpleFileItem((RelativePath)path.Name, new MemoryStream(File.ReadAllBytes(path.FullPath)));
  }
}
