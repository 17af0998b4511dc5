/*
 * A layer holding a node list and its own same-layer edges, with a cell type, an index and a
 * settable row; nodes and edges can be added or removed.
 */
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayer
	{
		void Add(Node node);
		
		void AddEdge(Edge edge);
		
		EdgeList SameLayerEdges
		{ get; }
		
		void Remove(Node node);
		
		void Remove();
		
		NodeList List
		{ get; }
		
		void AssignEdges(EdgeList list);
		
		CellType Type
		{ get; }
		
		int Index
		{ get; }
		
		RowDescriptor Row
		{ get; set; }
	}
}
