using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The readable version's graph checks a licence when it is made, as the layouters make it: the licence
	/// store refuses every licence, so the graph takes none of the nodes and edges it creates.
	/// </summary>
	public class GraphLicenseTests
	{
		[Test]
		public void AGraphMadeWithoutAValidLicenceListsNoneOfItsNodesAndEdges()
		{
			var graph = new Graph();
			Node a = graph.CreateNode(), b = graph.CreateNode();
			graph.CreateEdge(a, b);

			Assert.That(new[] { graph.N, graph.E }, Is.EqualTo(new[] { 0, 0 }));
			Assert.That(graph.CreateNodeCursor().Ok, Is.False);
		}
	}
}
