// Stand-in for the memory profiler's reader of a stored item's content.
using System.IO;

namespace JetBrains.dotMemory.Dal.Interface
{
  public interface IContentReader
  {
    BinaryReader Reader { get; }
  }
}
