// Stand-in for the platform's serialization of paths of the virtual file system.
using JetBrains.Util;

namespace JetBrains.Serialization.Impl
{
  public static class VirtualFileSystemPathSerializationEx
  {
    /// <summary>A path as its text (null stays null).</summary>
    public static void Write(this UnsafeWriter writer, VirtualFileSystemPath path) => writer.Write(path?.FullPath);

    /// <summary>A path that Write wrote, as a path of the current solution's file system.</summary>
    public static VirtualFileSystemPath ReadCurrentSolutionVirtualFileSystemPath(this UnsafeReader reader)
    {
      var text = reader.ReadString();
      return text == null ? null : new VirtualFileSystemPath(text);
    }
  }
}
