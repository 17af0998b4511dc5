namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// The copy factory that a <see cref="GraphCopier"/> uses unless it is given another: it makes plain
	/// graphs, nodes and edges, and copies nothing else.
	/// </summary>
	public class DefaultGraphCopyFactory : GraphCopier.IGraphCopyFactory
	{
		public virtual Node CreateNode(Graph targetGraph, Node originalNode)
		{
			return targetGraph.CreateNode();
		}

		public virtual Edge CreateEdge2(Graph targetGraph, Node newSource, Node newTarget, Edge originalEdge)
		{
			return targetGraph.CreateEdge(newSource, newTarget);
		}

		public virtual Graph CreateGraph()
		{
			return new Graph();
		}

		public virtual void BeforeCopy(Graph sourceGraph, Graph targetGraph)
		{
		}

		public virtual void AfterCopy(Graph sourceGraph, Graph targetGraph, zaldaNia.jalsaTro.Util.DataMap nodeMap, zaldaNia.jalsaTro.Util.DataMap edgeMap)
		{
		}
	}
}
