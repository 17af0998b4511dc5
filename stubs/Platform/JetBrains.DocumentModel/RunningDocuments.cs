// Stand-in for the platform's running documents: a document runs (with a new id) from the first owner's lock until the
// last owner's unlock.
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.Application;

namespace JetBrains.DocumentModel
{
  [ShellComponent]
  public class RunningDocuments : IRunningDocuments
  {
    private readonly object myLock = new object();
    private readonly Dictionary<RunningDocumentId, List<string>> myOwners = new Dictionary<RunningDocumentId, List<string>>();
    private int myLastId;

    public ICollectionEvents<(IDocument Document, RunningDocumentId Id)> DocumentsWithIds { get; } =
      new ListEvents<(IDocument Document, RunningDocumentId Id)>("RunningDocuments.DocumentsWithIds");

    public RunningDocumentId TryGetRunningDocumentId(IDocument document)
    {
      lock (myLock)
      {
        var running = DocumentsWithIds.Where(pair => pair.Document == document).ToList();
        return running.Count > 0 ? running[0].Id : RunningDocumentId.Invalid;
      }
    }

    public IDocument TryFindRunningDocument(RunningDocumentId documentId)
    {
      lock (myLock)
        return DocumentsWithIds.FirstOrDefault(pair => pair.Id.Equals(documentId)).Document;
    }

    public RunningDocumentId LockDocument(IDocument document, string owner)
    {
      (IDocument, RunningDocumentId) added = default;
      RunningDocumentId id;
      lock (myLock)
      {
        var running = DocumentsWithIds.Where(pair => pair.Document == document).ToList();
        if (running.Count > 0)
          id = running[0].Id;
        else
        {
          id = new RunningDocumentId(++myLastId);
          myOwners[id] = new List<string>();
          added = (document, id);
        }
        myOwners[id].Add(owner);
      }
      if (added.Item1 != null)
        DocumentsWithIds.Add(added);
      return id;
    }

    public void UnlockDocument(RunningDocumentId documentId, string owner)
    {
      IDocument document;
      lock (myLock)
      {
        if (!myOwners.TryGetValue(documentId, out var owners) || !owners.Remove(owner) || owners.Count > 0)
          return;
        myOwners.Remove(documentId);
        document = DocumentsWithIds.First(pair => pair.Id.Equals(documentId)).Document;
      }
      DocumentsWithIds.Remove((document, documentId));
    }
  }
}
