/*
 * Decorates a core layouter so that, when an OrthogonalEdgeRouter sits in its decorator chain and
 * glkhqkglfnkke.gsjckjnnjlmblflr yields a grid for the graph, routing is run against helper nodes
 * placed around and between the grid's columns and rows. DoLayout marks every helper node in one
 * node map, creates them, and temporarily swaps the router's selection mode and selected-edges
 * data for a SelectedEdgeFilter. It then runs the core layouter and passes each marked node to
 * graph.omatgrfkgg. Afterwards it puts the mode and data back and resets each column's and row's
 * computed values to the original ones. CanLayout reuses this same path, with a
 * CoreLayouterInterceptor spliced into the chain so that the core layouter is only asked
 * CanLayout.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
namespace zaldaNia.jalsaTro.Layout.Router
{
	/// <summary>
	/// A layout stage that makes an orthogonal edge router respect a partition grid.
	/// </summary>
	/// <remarks>
	/// Temporary fixed nodes and edges are added along the column and row borders
	/// and around the whole grid before the core layouter runs. Afterwards these
	/// helpers are removed and the computed column and row sizes are reset to
	/// their original values.
	/// </remarks>
	public class PartitionGridRouter : RouterBase
	{
		/// <summary>
		/// Walks down the chain only while the current layouter is a LayouterDecorator and returns
		/// the first OrthogonalEdgeRouter met. The walk stops at the first non-decorator, so a
		/// router at that position is never returned, and null comes back when none is found.
		/// </summary>
		internal virtual OrthogonalEdgeRouter FindHierarchicLayouter()
		{
			CoreLayoutAlgorithm layouter = CoreLayouter;
			while (layouter is LayouterDecorator)
			{
				if (layouter is OrthogonalEdgeRouter)
				{
					return (OrthogonalEdgeRouter) layouter;
				}
				layouter = ((LayouterDecorator) layouter).CoreLayouter;
			}
			return null;
		}
		
		/// <summary>
		/// Stands in for the owner's core layouter during a CanLayout check, so the owner's
		/// DoLayout runs as usual but the real layouter only answers CanLayout.
		/// </summary>
		internal class CoreLayouterInterceptor : RouterBase
		{
			/// <summary>
			/// The order is needed: the saved layouter is read before the owner's slot is
			/// overwritten with this interceptor, otherwise the interceptor would wrap itself.
			/// </summary>
			internal CoreLayouterInterceptor(LayouterDecorator owner)
			{
				this.owner = owner;
				savedLayouter = owner.CoreLayouter;
				CoreLayouter = savedLayouter;
				owner.CoreLayouter = this;
			}
			
			/// <summary>
			/// Puts the saved layouter back into the owner, then reports the result. This must be
			/// called after the owner's DoLayout, because nothing else undoes the splice.
			/// </summary>
			public override bool CanLayout(EdgeLayout graph)
			{
				owner.CoreLayouter = savedLayouter;
				return succeeded;
			}
			
			/// <summary>
			/// Reached when the owner calls CoreLayouter.DoLayout. It forwards only a CanLayout
			/// query, and a single false result keeps succeeded false for the rest of the check.
			/// </summary>
			public override void DoLayout(EdgeLayout graph)
			{
				if (!(CoreLayouter.CanLayout(graph)))
				{
					succeeded = false;
				}
			}
			
			internal CoreLayoutAlgorithm savedLayouter;
			
			internal LayouterDecorator owner;
			internal bool succeeded = true;
		}
		
		/// <summary>
		/// Serves as the router's selected-edges data while DoLayout runs, so that the router's
		/// original selection scope still applies after DoLayout forces the mode to
		/// RouteSelectedEdges.
		/// </summary>
		private sealed class SelectedEdgeFilter : zaldaNia.jalsaTro.Algorithms.Util.DataProvider
		{
			private readonly RoutingScope scope;
			private readonly zaldaNia.jalsaTro.Algorithms.IDataMapReader selectedEdges;
			private readonly zaldaNia.jalsaTro.Algorithms.IDataMapReader selectedNodes;
			private readonly zaldaNia.jalsaTro.Algorithms.INodeMap gridNodes;
			
			public SelectedEdgeFilter(RoutingScope scope, zaldaNia.jalsaTro.Algorithms.IDataMapReader selectedEdges, zaldaNia.jalsaTro.Algorithms.IDataMapReader selectedNodes, zaldaNia.jalsaTro.Algorithms.INodeMap gridNodes)
			{
				this.scope = scope;
				this.selectedEdges = selectedEdges;
				this.selectedNodes = selectedNodes;
				this.gridNodes = gridNodes;
			}
			
			/// <summary>
			/// With RouteSelectedEdges, an unselected edge gives false. With
			/// RouteEdgesAtSelectedNodes, the result is true when either end node is selected, and
			/// no grid check is made. In every other case, and for a selected edge under
			/// RouteSelectedEdges, the result is false only when the source is marked in gridNodes.
			/// </summary>
			public override bool GetBool(object o)
			{
				zaldaNia.jalsaTro.Algorithms.Edge edge = (zaldaNia.jalsaTro.Algorithms.Edge) o;
				if (scope == RoutingScope.RouteSelectedEdges && !selectedEdges.GetBool(edge))
				{
					return false;
				}
				if (scope == RoutingScope.RouteEdgesAtSelectedNodes)
				{
					return selectedNodes.GetBool(edge.Source) || selectedNodes.GetBool(edge.Target);
				}
				return !gridNodes.GetBool(edge.Source);
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PartitionGridRouter"/> class.
		/// </summary>
		public PartitionGridRouter()
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PartitionGridRouter"/> class.
		/// </summary>
		/// <param name="coreLayouter">The layouter that should be decorated.</param>
		public PartitionGridRouter(CoreLayoutAlgorithm coreLayouter) : base(coreLayouter)
		{
		}
		
		/// <summary>
		/// Determines whether the core layouter can handle the graph once the grid
		/// helpers have been added.
		/// </summary>
		/// <returns><code>true</code> if there is no core layouter or it accepts the graph.</returns>
		public override bool CanLayout(EdgeLayout graph)
		{
			// With no core layouter there is nothing to refuse the graph.
			if (CoreLayouter == null)
			{
				return true;
			}
			// The constructor installs the interceptor as this decorator's CoreLayouter, so the
			// DoLayout call below reaches the interceptor instead of the real layouter.
			PartitionGridRouter.CoreLayouterInterceptor interceptor = new PartitionGridRouter.CoreLayouterInterceptor(this);
			DoLayout(graph);
			// This restores the original core layouter and returns whether its CanLayout accepted
			// the graph.
			return interceptor.CanLayout(graph);
		}
		
		/// <summary>
		/// Border nodes are not stored in the location map, so they never share a node with the
		/// corner nodes built later.
		/// </summary>
		private zaldaNia.jalsaTro.Algorithms.Node CreateBorderNode(Point2D location, double width, double height, zaldaNia.jalsaTro.Algorithms.INodeMap gridNodes, EdgeLayout graph)
		{
			zaldaNia.jalsaTro.Algorithms.Node node = graph.tpeofjrqdn();
			gridNodes.SetBool(node, true);
			graph.ngffehq(node, width, height);
			graph.pbqnkeekajm(node, location);
			return node;
		}
		
		/// <summary>
		/// Nodes are cached by location, so columns and rows that meet at the same point get one
		/// shared node. For example, a column ending at x 100 and the next one starting at x 100
		/// both reuse the node at (100, minY).
		/// </summary>
		private zaldaNia.jalsaTro.Algorithms.Node GetOrCreateGridNode(Point2D location, EdgeRouteMap nodesByLocation, double width, double height, zaldaNia.jalsaTro.Algorithms.INodeMap gridNodes, EdgeLayout graph)
		{
			zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node) nodesByLocation.Get(location);
			if (node != null)
			{
				return node;
			}
			node = graph.tpeofjrqdn();
			gridNodes.SetBool(node, true);
			graph.ngffehq(node, width, height);
			graph.qdmskahie(node, location.X, location.Y);
			nodesByLocation.Put(location, node);
			return node;
		}
		
		/// <summary>
		/// Adds temporary nodes along the partition grid when an orthogonal edge
		/// router and a partition grid are present, then calls the core layouter.
		/// </summary>
		/// <param name="graph">Graph to be layouted</param>
		public override void DoLayout(EdgeLayout graph)
		{
			// Without both a router and a grid, the core layouter, if there is one, runs unchanged
			// and no helpers are added.
			OrthogonalEdgeRouter router = FindHierarchicLayouter();
			zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.glkhqkglfnkke grid = 
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.glkhqkglfnkke.gsjckjnnjlmblflr(graph);
			if (router == null || grid == null)
			{
				if (CoreLayouter != null)
				{
					CoreLayouter.DoLayout(graph);
				}
				return;
			}
			// Every helper node is marked true here, which later lets the filter skip their edges
			// and lets the cleanup loop find them.
			zaldaNia.jalsaTro.Algorithms.INodeMap gridNodes = graph.offdnherdbpbh();
			// With no columns or no rows, the matching bounds keep these extremes, and the border
			// nodes are computed from those values.
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			zaldaNia.jalsaTro.Algorithms.ICursor columnCursor = grid.Columns.Cursor();
			while (columnCursor.IsValid)
			{
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.jtqtpkkfpbojhkkk column = (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.jtqtpkkfpbojhkkk) columnCursor.Current;
				minX = System.Math.Min(minX, column.OriginalPosition);
				maxX = System.Math.Max(maxX, column.OriginalPosition + column.OriginalWidth);
				columnCursor.Next();
			}
			zaldaNia.jalsaTro.Algorithms.ICursor rowCursor = grid.Rows.Cursor();
			while (rowCursor.IsValid)
			{
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.dbaqamcjiemie row = (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.dbaqamcjiemie) rowCursor.Current;
				minY = System.Math.Min(minY, row.OriginalPosition);
				maxY = System.Math.Max(maxY, row.OriginalPosition + row.OriginalHeight);
				rowCursor.Next();
			}
			// Each border strip is as thick as the router's minimum distance. For example, columns
			// at 0 width 100 and at 100 width 50, one row at 0 height 80, and a distance of 10
			// give minX 0, maxX 150, minY 0, maxY 80. The left strip is then placed at (-10,0)
			// with size 10x80, the right at (150,0) with size 10x80, the top at (0,-10) with size
			// 150x10, and the bottom at (0,80) with size 150x10.
			double distance = router.MinimumDistance;
			Point2D leftBorder = new Point2D(minX - distance, minY);
			this.CreateBorderNode(leftBorder, distance, maxY - minY, gridNodes, graph);
			Point2D rightBorder = new Point2D(maxX, minY);
			this.CreateBorderNode(rightBorder, distance, maxY - minY, gridNodes, graph);
			Point2D topBorder = new Point2D(minX, minY - distance);
			this.CreateBorderNode(topBorder, maxX - minX, distance, gridNodes, graph);
			Point2D bottomBorder = new Point2D(minX, maxY);
			this.CreateBorderNode(bottomBorder, maxX - minX, distance, gridNodes, graph);
			EdgeRouteMap nodesByLocation = new EdgeRouteMap();
			columnCursor = grid.Columns.Cursor();
			while (columnCursor.IsValid)
			{
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.jtqtpkkfpbojhkkk column = (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.jtqtpkkfpbojhkkk) columnCursor.Current;
				// Each column gets distance-sized nodes at its four corners on the grid's top and
				// bottom bounds. Horizontal edges are always added, while vertical ones are
				// guarded by graph.fqtkhnipnjam, because neighbouring columns share border nodes.
				Point2D topLeftLocation = new Point2D(column.OriginalPosition, minY);
				zaldaNia.jalsaTro.Algorithms.Node topLeft = this.GetOrCreateGridNode(topLeftLocation, nodesByLocation, distance, distance, gridNodes, graph);
				Point2D topRightLocation = new Point2D(column.OriginalPosition + column.OriginalWidth, minY);
				zaldaNia.jalsaTro.Algorithms.Node topRight = this.GetOrCreateGridNode(topRightLocation, nodesByLocation, distance, distance, gridNodes, graph);
				Point2D bottomLeftLocation = new Point2D(column.OriginalPosition, maxY);
				zaldaNia.jalsaTro.Algorithms.Node bottomLeft = this.GetOrCreateGridNode(bottomLeftLocation, nodesByLocation, distance, distance, gridNodes, graph);
				Point2D bottomRightLocation = new Point2D(column.OriginalPosition + column.OriginalWidth, maxY);
				zaldaNia.jalsaTro.Algorithms.Node bottomRight = this.GetOrCreateGridNode(bottomRightLocation, nodesByLocation, distance, distance, gridNodes, graph);
				graph.CreateEdge(topLeft, topRight);
				graph.CreateEdge(bottomLeft, bottomRight);
				if (!graph.fqtkhnipnjam(topLeft, bottomLeft))
				{
					graph.CreateEdge(topLeft, bottomLeft);
				}
				if (!graph.fqtkhnipnjam(topRight, bottomRight))
				{
					graph.CreateEdge(topRight, bottomRight);
				}
				columnCursor.Next();
			}
			rowCursor = grid.Rows.Cursor();
			while (rowCursor.IsValid)
			{
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.dbaqamcjiemie row = (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.dbaqamcjiemie) rowCursor.Current;
				// Rows mirror the column step along minX and maxX. Corner locations such as (minX,
				// minY) can match column corners and are then reused, which is why all four edges
				// are guarded here.
				Point2D topLeftLocation = new Point2D(minX, row.OriginalPosition);
				zaldaNia.jalsaTro.Algorithms.Node topLeft = this.GetOrCreateGridNode(topLeftLocation, nodesByLocation, distance, distance, gridNodes, graph);
				Point2D topRightLocation = new Point2D(maxX, row.OriginalPosition);
				zaldaNia.jalsaTro.Algorithms.Node topRight = this.GetOrCreateGridNode(topRightLocation, nodesByLocation, distance, distance, gridNodes, graph);
				Point2D bottomLeftLocation = new Point2D(minX, row.OriginalPosition + row.OriginalHeight);
				zaldaNia.jalsaTro.Algorithms.Node bottomLeft = this.GetOrCreateGridNode(bottomLeftLocation, nodesByLocation, distance, distance, gridNodes, graph);
				Point2D bottomRightLocation = new Point2D(maxX, row.OriginalPosition + row.OriginalHeight);
				zaldaNia.jalsaTro.Algorithms.Node bottomRight = this.GetOrCreateGridNode(bottomRightLocation, nodesByLocation, distance, distance, gridNodes, graph);
				if (!graph.fqtkhnipnjam(topLeft, topRight))
				{
					graph.CreateEdge(topLeft, topRight);
				}
				if (!graph.fqtkhnipnjam(bottomLeft, bottomRight))
				{
					graph.CreateEdge(bottomLeft, bottomRight);
				}
				if (!graph.fqtkhnipnjam(topLeft, bottomLeft))
				{
					graph.CreateEdge(topLeft, bottomLeft);
				}
				if (!graph.fqtkhnipnjam(topRight, bottomRight))
				{
					graph.CreateEdge(topRight, bottomRight);
				}
				rowCursor.Next();
			}
			// Spanning partition nodes go to the hider only when some exist. hider.dhddtjghd is
			// called right after the core layout and before the helper nodes are processed.
			zaldaNia.jalsaTro.Algorithms.Util.rraifosapk hider = new zaldaNia.jalsaTro.Algorithms.Util.rraifosapk(graph);
			zaldaNia.jalsaTro.Algorithms.rejiofas spanningNodes = this.CollectSpanningNodes(graph);
			if (!spanningNodes.Empty)
			{
				hider.ihpc(spanningNodes);
			}
			// The original selected-edges reader is kept so that it can be registered again under
			// the same key after layout.
			object selectedEdgesKey = router.SelectedEdgesDpKey;
			zaldaNia.jalsaTro.Algorithms.IDataMapReader selectedEdges = graph.jhnrddgjtljrbas(selectedEdgesKey);
			zaldaNia.jalsaTro.Algorithms.IDataMapReader selectedNodes = graph.jhnrddgjtljrbas(router.SelectedNodesDpKey);
			RoutingScope savedScope = router.RouteSelectionMode;
			zaldaNia.jalsaTro.Algorithms.IDataMapReader edgeFilter = new PartitionGridRouter.SelectedEdgeFilter(savedScope, selectedEdges, selectedNodes, gridNodes);
			// The filter received the original scope first, so forcing RouteSelectedEdges makes
			// the router consult the filter without losing the caller's choice. For example,
			// RouteEdgesAtSelectedNodes still selects edges that touch a selected node.
			router.RouteSelectionMode = RoutingScope.RouteSelectedEdges;
			graph.dfkdnmlkqegqlma(selectedEdgesKey, edgeFilter);
			CoreLayouter.DoLayout(graph);
			hider.dhddtjghd();
			// Every node marked in gridNodes is passed to graph.omatgrfkgg, so the cleanup reaches
			// both border nodes and corner nodes.
			zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss();
			while (nodeCursor.IsValid)
			{
				if (gridNodes.GetBool(nodeCursor.Node))
				{
					graph.omatgrfkgg(nodeCursor.Node);
				}
				nodeCursor.Next();
			}
			// Data is registered again under the key only when a reader originally existed.
			// Otherwise the key is left as graph.jnmkinoqrjhkagoqtf left it.
			router.RouteSelectionMode = savedScope;
			graph.jnmkinoqrjhkagoqtf(selectedEdgesKey);
			if (selectedEdges != null)
			{
				graph.dfkdnmlkqegqlma(selectedEdgesKey, selectedEdges);
			}
			graph.ffdasmrfprlscf(gridNodes);
			// Computed column and row values are set back to the original ones, so whatever the
			// core layouter wrote to them is discarded.
			columnCursor = grid.Columns.Cursor();
			while (columnCursor.IsValid)
			{
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.jtqtpkkfpbojhkkk column = (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.jtqtpkkfpbojhkkk) columnCursor.Current;
				column.ComputedPosition = column.OriginalPosition;
				column.ComputedWidth = column.OriginalWidth;
				columnCursor.Next();
			}
			rowCursor = grid.Rows.Cursor();
			while (rowCursor.IsValid)
			{
				zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.dbaqamcjiemie row = (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.dbaqamcjiemie) rowCursor.Current;
				row.ComputedPosition = row.OriginalPosition;
				row.ComputedHeight = row.OriginalHeight;
				rowCursor.Next();
			}
		}
		
		/// <summary>
		/// Returns an empty collection unless GroupHierarchy.qbtkjmsnm accepts the graph and
		/// PartitionCellDpKey data exists. Otherwise it returns only the nodes whose partition cell
		/// is non-null and spanning.
		/// </summary>
		private zaldaNia.jalsaTro.Algorithms.rejiofas CollectSpanningNodes(EdgeLayout graph)
		{
			zaldaNia.jalsaTro.Algorithms.rejiofas spanningNodes = new zaldaNia.jalsaTro.Algorithms.rejiofas();
			zaldaNia.jalsaTro.Algorithms.IDataMapReader partitionCellData = graph.jhnrddgjtljrbas(zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.glkhqkglfnkke.PartitionCellDpKey);
			if (GroupHierarchy.qbtkjmsnm(graph) && partitionCellData != null)
			{
				zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss();
				while (nodeCursor.IsValid)
				{
					zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.mhgtcojgpfcfhlh partitionCell = (zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.mhgtcojgpfcfhlh) partitionCellData.Get(nodeCursor.Node);
					if (partitionCell != null && partitionCell.IsSpanning)
					{
						spanningNodes.Add(nodeCursor.Node);
					}
					nodeCursor.Next();
				}
			}
			return spanningNodes;
		}
	}
}
