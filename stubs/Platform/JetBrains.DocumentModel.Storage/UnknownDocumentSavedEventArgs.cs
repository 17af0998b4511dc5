// Stand-in for the platform's event of a file saved that no document of the solution holds: its place.
using JetBrains.Util;

namespace JetBrains.DocumentModel.Storage
{
  public sealed class UnknownDocumentSavedEventArgs
  {
    public UnknownDocumentSavedEventArgs(VirtualFileSystemPath location)
    {
      Location = location;
    }

    public VirtualFileSystemPath Location { get; }
  }
}
