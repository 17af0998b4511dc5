/*
 * Records layer changes by id into an object exposed as Memento: inserts before or after a
 * reference, removals and restorations.
 */
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public interface ILayerMemento {
		object Memento {
			get;
		}

		void Dispose();

		void RecordInsertBefore( object referenceId, object beforeId );

		void RecordInsertAfter( object referenceId, object afterId );

		void RecordRemoval( object nodeId );

		void RecordRestoration( object nodeId );
	}
}
