// Stand-in for the platform's provider of the encoding of a file; null when it has none of its own.
using System.Text;
using JetBrains.Util;

namespace JetBrains.DocumentModel.Impl
{
  public interface IFileEncodingProvider
  {
    Encoding GetEncodingForFile(VirtualFileSystemPath path);
  }
}
