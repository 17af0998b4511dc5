/*
 * For each running document with an id, this subscribes to DocumentChanged for as long as that
 * document stays in the view. After each change it runs a "SyncMoment" alter action that carries
 * the document id, the document's current modification stamp and the alter's backend revision.
 */
using JetBrains.Application;
using JetBrains.Application.Infra;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel;
using JetBrains.ProjectModel;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Alter
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadUnsafe)]
  public class AlterSyncWatcher
  {
    public AlterSyncWatcher(Lifetime componentLifetime, IRunningDocuments runningDocuments, BackendAlter alter)
    {
      // Each entry is a pair: Item1 is the document and Item2 is its running id.
      runningDocuments.DocumentsWithIds.View(componentLifetime, (lifetime, docId) =>
      {
        DocumentChangedEventHandler onDocumentChanged = (sender, args) => alter.ExecuteAlterAction("SyncMoment",
          new AlterSyncMomentRequest(docId.Item2, docId.Item1.LastModificationStamp, alter.BackendRevision));
        // Bracket attaches the handler now and detaches it when the entry's lifetime ends, so no
        // handler outlives its document's entry.
        lifetime.Bracket(
          () => docId.Item1.DocumentChanged += onDocumentChanged, () =>
          {
            docId.Item1.DocumentChanged -= onDocumentChanged;
          });
      });
    }
  }
}
