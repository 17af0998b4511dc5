/*
 * Edits by node id: insert before or after a reference id, remove, or reinsert. It also exposes a
 * Memento and Dispose.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  public interface IIncrementalEditSession
  {
    object Memento { get; }

    void Dispose();

    void InsertBefore(object referenceId, object beforeId);

    void InsertAfter(object referenceId, object afterId);

    void RemoveNode(object nodeId);

    void ReinsertNode(object nodeId);
  }
}
