// Stand-in for the platform's record of an action that can be undone.

namespace JetBrains.DocumentModel
{
  public interface IUndoableActionRecord
  {
    /// <summary>The running document whose action it is.</summary>
    RunningDocumentId DocumentId { get; }
  }
}
