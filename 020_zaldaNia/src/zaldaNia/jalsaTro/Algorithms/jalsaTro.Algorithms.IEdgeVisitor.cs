/*
 * A single-method callback that receives an EdgeInfo describing one edge.
 */
namespace zaldaNia.jalsaTro.Algorithms {
	public interface IEdgeVisitor {
		void Visit(EdgeInfo e);
	}
}
