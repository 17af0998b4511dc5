/*
 * Records insertions relative to a reference id and node additions and removals by id, exposing
 * the result as a Memento object and offering Dispose.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IChangeRecorder
	{
		Object Memento
		{ get; }
		
		void Dispose();
		
		void RecordInsertBefore(Object referenceId, Object beforeId);
		
		void RecordInsertAfter(Object referenceId, Object afterId);
		
		void RecordNodeAdded(Object nodeId);
		
		void RecordNodeRemoved(Object nodeId);
	}
}
