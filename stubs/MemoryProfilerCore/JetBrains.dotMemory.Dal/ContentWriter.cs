// Stand-in for the memory profiler's writer of a stored item's content into a stream, open for the lifetime.
using System.IO;
using System.Text;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotMemory.Dal
{
  public sealed class ContentWriter : IContentWriter
  {
    public ContentWriter(Lifetime lifetime, Stream stream)
    {
      Writer = new BinaryWriter(stream, Encoding.UTF8, true);
      lifetime.OnTermination(Writer.Flush);
    }

    public BinaryWriter Writer { get; }
  }
}
