/*
 * Serves text and encoding from an existing VsDocumentWhidbey while recording every change applied
 * through it. The first change snapshots the document's text before that change is forwarded.
 * OriginalText plus the ordered list from GetChanges therefore describe all edits made since this
 * handler started receiving them. Recording happens under a private lock, while forwarding to the
 * document happens afterwards, outside it, under the shell write lock.
 */
using System.Collections.Generic;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application.Infra;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Util;
using JetBrains.Util.DataStructures;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh
{
  public class TransitionalDocumentOperationsHandler : IDocumentOperationsHandler
  {
    private readonly VsDocumentWhidbey myDocument;
    [NotNull] private readonly VirtualFileSystemPath myFileSystemPath;
    [NotNull] private readonly IShellLocks myLocks;
    /// <summary>
    /// Guards OriginalText and myDocumentChanges against concurrent ApplyChange calls.
    /// </summary>
    private readonly object myLockObject = new object();
    [CanBeNull]
    public string OriginalText { get; private set; }
    private IList<DocumentChange> myDocumentChanges;

    public TransitionalDocumentOperationsHandler(VsDocumentWhidbey document, [NotNull] VirtualFileSystemPath fileSystemPath, [NotNull] IShellLocks locks)
    {
      myDocument = document;
      myFileSystemPath = fileSystemPath;
      myLocks = locks;
    }

    public string Moniker => myFileSystemPath.FullPath;
    public Encoding Encoding => myDocument.Encoding;
    public bool ContainsReadOnlyRegions() => false;

    public string GetText(out Encoding encoding)
    {
      encoding = myDocument.Encoding;
      return myDocument.GetText();
    }

    public void ApplyChange(DocumentChange change)
    {
      lock (myLockObject)
      {
        // Captured before HandleExternalChange below runs, so this is the text as it was before
        // the first recorded change; later calls leave it untouched.
        if (OriginalText == null)
        {
          OriginalText = change.Document.GetText();
        }

        if (myDocumentChanges == null)
          myDocumentChanges = new List<DocumentChange>();

        myDocumentChanges.Add(change);
      }

      if (change.Document is DocumentBase document)
      {
        using (myLocks.UsingWriteLock())
        {
          document.HandleExternalChange(change, TimeStamp.NextValue);
        }
      }
    }

    /// <summary>
    /// Only stored here; nothing in this class reads it.
    /// </summary>
    public bool DoSaveOnBinding { get; set; }

    [NotNull]
    public IList<DocumentChange> GetChanges()
    {
      // Before any change this is a shared empty list instead of null; once changes exist the live
      // list itself is returned.
      return myDocumentChanges ?? EmptyList<DocumentChange>.InstanceList;
    }
  }


}
