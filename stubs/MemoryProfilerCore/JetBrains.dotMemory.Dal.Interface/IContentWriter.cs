// Stand-in for the memory profiler's writer of a stored item's content.
using System.IO;

namespace JetBrains.dotMemory.Dal.Interface
{
  public interface IContentWriter
  {
    BinaryWriter Writer { get; }
  }
}
