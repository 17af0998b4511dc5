/*
 * Names the kinds of graph change, numbered 0 to 13 in an sbyte, with Pre and Post pairs around
 * removals, edge changes and events.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public enum GraphChangeType : sbyte
	{
		NodeCreation,
		EdgeCreation,
		PreNodeRemoval,
		PostNodeRemoval,
		PreEdgeRemoval,
		PostEdgeRemoval,
		NodeReinsertion,
		EdgeReinsertion,
		PreEdgeChange,
		PostEdgeChange,
		SubgraphInsertion,
		SubgraphRemoval,
		PreEvent,
		PostEvent
	}
}
