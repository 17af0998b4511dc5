using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Labeling
{
	/// <summary>
	/// A queue of the conflict graph's nodes by their value, highest first, whose values can change while they
	/// are queued (ConflictGraphLabeler's NodeQueue). Written from its caller, the greedy selection of
	/// ConflictGraphLabeler.
	/// </summary>
	public interface NodeQueueBase
	{
		void EnqueueAll(NodeList nodes);

		bool IsEmpty();

		Node Dequeue();

		void Remove(Node n);

		void SetValue(Node n, double d);
	}
}
