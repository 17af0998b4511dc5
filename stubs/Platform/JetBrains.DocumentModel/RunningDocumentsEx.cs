// Stand-in for the platform's helpers of running documents: work done with a document's id while it is held open, and
// the file of a document (the path its store names it by).
using System;
using System.IO;
using JetBrains.DocumentModel.Impl;
using JetBrains.Util;

namespace JetBrains.DocumentModel
{
  public static class RunningDocumentsEx
  {
    /// <summary>The name is that of the holder while the function runs.</summary>
    public static T ExecuteWithDocumentId<T>(this IDocument document, IRunningDocuments runningDocuments, string name, Func<RunningDocumentId, T> function)
    {
      var id = runningDocuments.LockDocument(document, name);
      try
      {
        return function(id);
      }
      finally
      {
        runningDocuments.UnlockDocument(id, name);
      }
    }

    /// <summary>Null for a document whose store is no file.</summary>
    public static VirtualFileSystemPath TryGetFilePath(this IDocument document)
    {
      var moniker = (document as DocumentBase)?.Moniker;
      return moniker != null && Path.IsPathRooted(moniker) ? new VirtualFileSystemPath(moniker) : null;
    }
  }
}
