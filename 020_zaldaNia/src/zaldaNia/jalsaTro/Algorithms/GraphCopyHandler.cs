/*
 * Overridable copy factory: BeforeCopy and AfterCopy do nothing, new nodes come from the target
 * graph's agiigfnmdc call, edges join the given source and target without reading the original
 * edge, and CreateGraph returns a new Graph.
 */
namespace zaldaNia.jalsaTro.Algorithms {
	public class GraphCopyHandler : zaldaNia.jalsaTro.Algorithms.Util.GraphCopier.IGraphCopyFactory {
		public virtual void BeforeCopy(Graph hint, Graph newGraph) {
		}
		public virtual void AfterCopy(Graph originalGraph, Graph newGraph, zaldaNia.jalsaTro.Util.DataMap nodeMap, zaldaNia.jalsaTro.Util.DataMap edgeMap) {
		}
		public virtual Node CreateNode(Graph targetGraph, Node originalNode) {
			return targetGraph.agiigfnmdc();
		}
		public virtual Edge CreateEdge2(Graph targetGraph, Node source, Node target, Edge originalEdge) {
			return targetGraph.CreateEdge(source, target);
		}
		public virtual Graph CreateGraph() {
			return new Graph();
		}
	}
}
