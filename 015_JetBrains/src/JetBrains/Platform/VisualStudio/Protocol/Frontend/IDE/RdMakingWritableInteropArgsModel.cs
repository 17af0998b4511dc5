/*
 * Plain holders for a make-writable exchange. The arguments carry document ids of project files,
 * every path to make writable and whether in-memory edits are allowed. The result carries an
 * EnsureWritableResult and a message.
 */
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.Util;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.IDE
{
  public class MakingWritableInteropArgs
  {
    public IList<RunningDocumentId> DocumentIdsOfProjectFiles { get; }
    public IList<VirtualFileSystemPath> AllPathsToMakeWritable { get; }
    public bool IsInMemoryEditsAllowed { get; }

    public MakingWritableInteropArgs(IList<RunningDocumentId> documentIdsOfProjectFiles, IList<VirtualFileSystemPath> allPathsToMakeWritable, bool isInMemoryEditsAllowed)
    {
      DocumentIdsOfProjectFiles = documentIdsOfProjectFiles;
      AllPathsToMakeWritable = allPathsToMakeWritable;
      IsInMemoryEditsAllowed = isInMemoryEditsAllowed;
    }
  }

  public class MakingWritableInteropResult
  {
    /// <summary>
    /// Unlike the arguments, the result properties are settable after construction.
    /// </summary>
    public EnsureWritableResult Result { get; set; }
    public string Message { get; set; }

    /// <summary>
    /// The default result is SUCCESS with an empty message.
    /// </summary>
    public MakingWritableInteropResult() : this(EnsureWritableResult.SUCCESS, string.Empty) {}

    public MakingWritableInteropResult(EnsureWritableResult result, string message)
    {
      Result = result;
      Message = message;
    }
  }
}
