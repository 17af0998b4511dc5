// Stand-in for the IDE integration's moments when a document was in sync with its text buffer in Visual Studio: the
// buffer's snapshot at a modification stamp of the document, which the host records as the two are synchronized.
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Changes;
using JetBrains.DocumentModel;
using Microsoft.VisualStudio.Text;

namespace JetBrains.Platform.VisualStudio.SinceVs10.DocumentModel
{
  [ShellComponent]
  public class VsDocumentInSyncMoments
  {
    private readonly Dictionary<(RunningDocumentId, ModificationStamp), ITextSnapshot> mySnapshots =
      new Dictionary<(RunningDocumentId, ModificationStamp), ITextSnapshot>();

    /// <summary>The document at the stamp is the snapshot.</summary>
    public void Record(RunningDocumentId documentId, ModificationStamp stamp, ITextSnapshot snapshot)
    {
      lock (mySnapshots)
        mySnapshots[(documentId, stamp)] = snapshot;
    }

    /// <summary>The snapshot of the document at the stamp; null when none is recorded.</summary>
    public ITextSnapshot TryGetSnapshot(RunningDocumentId documentId, ModificationStamp stamp)
    {
      lock (mySnapshots)
        return mySnapshots.TryGetValue((documentId, stamp), out var snapshot) ? snapshot : null;
    }
  }
}
