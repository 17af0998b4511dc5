/*
 * Lays out a graph as a tree by hiding every edge outside a spanning tree while the core layouter
 * runs, then restoring those edges and handing them to an optional router. Edges flagged through
 * NonTreeEdgesDpKey are hidden first, so they can never join the tree. RouteNonTreeEdges exposes
 * the restored edges to the router as a boolean edge map.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
	public class TreeReductionStage : CoreDelegatingLayouter
	{
		/// <summary>
		/// Edges for which this provider returns true are kept out of the spanning tree and are
		/// routed afterwards with the other non-tree edges.
		/// </summary>
		public static readonly object NonTreeEdgesDpKey = "TreeReductionStage#NON_TREE_EDGES_DPKEY";
		private ILayoutStage nonTreeEdgeRouter;
		private object nonTreeEdgeSelectionKey;

		public override bool CanLayout(LayoutGraph graph) {
			return true;
		}

		public override void PerformLayout(LayoutGraph graph) {
			IDataAccessor markedNonTreeEdges = graph.GetDataProvider(NonTreeEdgesDpKey);
			EdgeList hiddenEdges = new EdgeList();
			if (markedNonTreeEdges != null) {
				for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next()) {
					if (markedNonTreeEdges.GetBool(ec.Edge)) {
						graph.HideEdge(ec.Edge);
						hiddenEdges.Add(ec.Edge);
					}
				}
			}

			// Temporary edges join the components so that the spanning tree spans the whole graph.
			EdgeList addedEdges = ConnectivityAlgorithms.ConnectComponents(graph);
			EdgeList treeEdges = SpanningTrees.Uniform(graph);
			EdgeList nonTreeEdges = new EdgeList(graph.CreateEdgeCursor());
			nonTreeEdges.RemoveAll(treeEdges);

			// The connecting edges are deleted outright, so the core layouter receives a forest of
			// tree edges only.
			for (IEdgeCursor ec = addedEdges.Edges(); ec.Ok; ec.Next()) {
				graph.RemoveEdge(ec.Edge);
			}
			for (IEdgeCursor ec = nonTreeEdges.Edges(); ec.Ok; ec.Next()) {
				graph.HideEdge(ec.Edge);
			}

			CoreLayouter.PerformLayout(graph);

			for (IEdgeCursor ec = nonTreeEdges.Edges(); ec.Ok; ec.Next()) {
				graph.UnhideEdge(ec.Edge);
			}
			for (IEdgeCursor ec = hiddenEdges.Edges(); ec.Ok; ec.Next()) {
				graph.UnhideEdge(ec.Edge);
			}

			// Edges hidden at the start were never candidates for the tree, so they join the set
			// passed to the router.
			nonTreeEdges.AddAll(hiddenEdges);
			IEdgeMap nonTreeEdgeMap = graph.CreateEdgeMap();
			for (IEdgeCursor ec = nonTreeEdges.Edges(); ec.Ok; ec.Next()) {
				nonTreeEdgeMap.SetBool(ec.Edge, true);
			}
			RouteNonTreeEdges(graph, nonTreeEdgeMap);
			graph.DisposeEdgeMap(nonTreeEdgeMap);
		}

		protected virtual void RouteNonTreeEdges(LayoutGraph graph, IEdgeMap nonTreeEdgeMap) {
			// Without a router, non-tree edges keep whatever paths they already had.
			if (this.nonTreeEdgeRouter == null) {
				return;
			}
			IDataAccessor previousSelection = null;
			// Any provider already under the selection key is saved, replaced by the map while the
			// router runs, and put back afterwards.
			if (this.nonTreeEdgeSelectionKey != null) {
				previousSelection = graph.GetDataProvider(this.nonTreeEdgeSelectionKey);
				graph.AddDataProvider(this.nonTreeEdgeSelectionKey, nonTreeEdgeMap);
			}
			// The default remover reads the map from this field instead of from a data provider.
			if (this.nonTreeEdgeRouter is TreeReductionStage.NonTreeEdgeRemover) {
				((TreeReductionStage.NonTreeEdgeRemover)this.nonTreeEdgeRouter).NonTreeEdges = nonTreeEdgeMap;
			}
			this.nonTreeEdgeRouter.PerformLayout(graph);
			graph.RemoveDataProvider(this.nonTreeEdgeSelectionKey);
			if (previousSelection != null) {
				graph.AddDataProvider(this.nonTreeEdgeSelectionKey, previousSelection);
			}
		}

		public virtual ILayoutStage NonTreeEdgeRouter {
			get {
				return this.nonTreeEdgeRouter;
			}
			set {
				this.nonTreeEdgeRouter = value;
			}
		}

		public virtual object NonTreeEdgeSelectionKey {
			get {
				return this.nonTreeEdgeSelectionKey;
			}
			set {
				this.nonTreeEdgeSelectionKey = value;
			}
		}

		/// <summary>
		/// The returned remover is not stored; it takes effect only once assigned to
		/// NonTreeEdgeRouter.
		/// </summary>
		public virtual ILayoutStage CreateNonTreeEdgeRouter() {
			return new TreeReductionStage.NonTreeEdgeRemover();
		}

		internal class NonTreeEdgeRemover : ILayoutStage
		{
			internal IDataAccessor NonTreeEdges;

			public virtual bool CanLayout(LayoutGraph graph) {
				return true;
			}

			/// <summary>
			/// Passes each edge flagged true in the map to LayoutHelper.ResetPath; with no map set,
			/// nothing changes.
			/// </summary>
			public virtual void PerformLayout(LayoutGraph graph) {
				if (this.NonTreeEdges != null) {
					for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next()) {
						if (this.NonTreeEdges.GetBool(ec.Edge)) {
							LayoutHelper.ResetPath(graph, ec.Edge);
						}
					}
				}
			}
		}
	}
}
