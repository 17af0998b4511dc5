using System;

using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>A subtree placer base that encapsulates the layout of the subtree shapes of a local root node.
	/// </summary>
	public abstract class AbstractTreeLayouter : ISubtreePlacer, ICloneable {
		private IDataAccessor subtreeShapeProvider;
		private IDataAccessor shapeProvider;
		protected LayoutGraph graph;

		/// Decide which connectors to use for the given child of the local root
		/// @param child  child of the local root
		/// @return the connector value that is stored for the child
		protected abstract sbyte ComputeChildRank(Node child);

		public AbstractTreeLayouter() {
		}

		public virtual ISubtreeLayoutStrategy CreateLayoutStrategy(GenericTreeLayouter layouter, LayoutGraph graph, Node currentRoot) {
			return null;
		}

		/// Calculate the connector map given the child nodes of the currently laid out node
		/// @param localRoot  The node currently laid out
		/// @param connectorMap receives the connector value of each child
		public virtual void AssignConnectors(Node localRoot, DoubleDataProvider connectorMap) {
			// The graph field is set only for the duration of this call and is cleared in finally,
			// even if computing a rank throws.
			graph = (LayoutGraph) localRoot.Graph;
			try {
				for (Edge edge = localRoot.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
					Node child = edge.Target;
					sbyte connectorDirection = ComputeChildRank(child);
					connectorMap.SetInt(child, connectorDirection);
				}
			}
			finally {
				graph = null;
			}
		}

		/// Create the subtree shape for a local root given a parent connector direction
		/// @see LayoutSubtree used internally
		public virtual GenericTreeLayouter.SubtreeShape LayoutSubtree(IDataAccessor nodeShapeProvider, IDataAccessor subtreeShapeProvider, LayoutGraph graph, Node localRoot, ConnectorSide parentConnectorDirection) {
			// The providers and the graph are kept in fields only while the abstract overload
			// runs, so that GetNodeInfo and GetSubtreeInfo can reach them.
			this.subtreeShapeProvider = subtreeShapeProvider;
			this.shapeProvider = nodeShapeProvider;
			this.graph = graph;
			try {
				return LayoutSubtree(localRoot, parentConnectorDirection);
			}
			finally {
				// These assignments clear the fields, so no provider or graph reference is kept
				// after the call returns.
				this.subtreeShapeProvider = null;
				this.shapeProvider = null;
				this.graph = null;
			}
		}

		/// @param node the node for which to get the shape
		/// @return the shape of the node itself
		protected virtual GenericTreeLayouter.SubtreeShape GetNodeInfo(Node node) {
			return (GenericTreeLayouter.SubtreeShape) shapeProvider.Get(node);
		}

		/// @param node the node for which to get the shape
		/// @return the shape of the subtree rooted at the node
		protected virtual GenericTreeLayouter.SubtreeShape GetSubtreeInfo(Node node) {
			return (GenericTreeLayouter.SubtreeShape) subtreeShapeProvider.Get(node);
		}

		/// The layout must be implemented by subclasses.
		/// @param localRoot  the root node for the subtree
		/// @param parentConnectorDirection the connector side to use
		/// @return a SubtreeShape representing the dimensions of the subtree of the local root
		protected abstract GenericTreeLayouter.SubtreeShape LayoutSubtree(Node localRoot, ConnectorSide parentConnectorDirection);

		public virtual object Clone() {
			// The clone is shallow, so any provider references still held are shared between the
			// copies.
			return MemberwiseClone();
		}
	}
}
