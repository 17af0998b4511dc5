using JetBrains.Util;
using JetBrains.dotCover.Workspace.Contract.DocumentsMarkup;

namespace JetBrains.Common.Ide.Core.DocumentsMarkup
{
  /// <summary>
  /// The file's saved text changed: the checksum of what is saved now.
  /// </summary>
  public class SavedStateChangedEventArgs
  {
    public SavedStateChangedEventArgs(FileSystemPath filePath, DocumentChecksum checksum)
    {
      FilePath = filePath;
      Checksum = checksum;
    }

    public FileSystemPath FilePath { get; }

    public DocumentChecksum Checksum { get; }
  }
}
