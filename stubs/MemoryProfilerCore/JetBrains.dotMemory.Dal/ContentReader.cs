// Stand-in for the memory profiler's reader of a stored item's content from a stream, open for the lifetime.
using System.IO;
using System.Text;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotMemory.Dal
{
  public sealed class ContentReader : IContentReader
  {
    public ContentReader(Lifetime lifetime, Stream stream)
    {
      Reader = new BinaryReader(stream, Encoding.UTF8, true);
    }

    public BinaryReader Reader { get; }
  }
}
