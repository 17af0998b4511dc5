/*
 * Records node insertions before or after a reference id, as well as node removals, and exposes
 * what was recorded through Memento. Every node is identified by a plain object.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IMementoRecorder
	{
		object Memento
		{
			get;
		}

		void Dispose();

		void InsertBefore(object referenceId, object beforeId);

		void InsertAfter(object referenceId, object afterId);

		void RemoveNode(object nodeId);

		void RemoveNodeRecord(object nodeId);
	}
}
