// Stand-in for the memory profiler's item of a layout placed in a folder on disk.
using System;
using JetBrains.dotMemory.Dal.Interface.Workspace.Structure;
using JetBrains.Util;

namespace JetBrains.dotMemory.Core.Structure
{
  public sealed class Rooted<T> where T : WorkspaceItem
  {
    public Rooted(FileSystemPath root, T item)
    {
      Root = root;
      Item = item;
    }

    public FileSystemPath Root { get; }

    public T Item { get; }

    /// <summary>The item's path on disk.</summary>
    public FileSystemPath FullPath => Item.RelativePath.Length == 0 ? Root : Root / Item.RelativePath;

    /// <summary>Another item of the layout, found from this one, in the same folder on disk.</summary>
    public Rooted<TOther> ToRooted<TOther>(Func<T, TOther> step) where TOther : WorkspaceItem => new Rooted<TOther>(Root, step(Item));
  }
}
