/*
 * Enumerates graph event kinds as sbyte values 0–13, pairing pre and post variants for removals
 * and edge changes.
 */
namespace zaldaNia.jalsaTro.Algorithms{
	public enum GraphEventType:sbyte{
		NodeCreation=0,
		EdgeCreation=1,
		PreNodeRemoval=2,
		PostNodeRemoval=3,
		PreEdgeRemoval=4,
		PostEdgeRemoval=5,
		NodeReinsertion=6,
		EdgeReinsertion=7,
		PreEdgeChange=8,
		PostEdgeChange=9,
		SubgraphInsertion=10,
		SubgraphRemoval=11,
		PreEvent=12,
		PostEvent=13
	}

}
