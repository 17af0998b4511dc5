// Stand-in for the platform's memory stream that grows in chunks: here a memory stream whose content stays readable
// after it is closed.
using System.IO;

namespace JetBrains.Util.dataStructures
{
  public class ChunkedMemoryStream : MemoryStream
  {
  }
}
