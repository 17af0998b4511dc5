/*
 * Routes the edges of a graph whose nodes are already placed, bending them around the nodes, by
 * modelling each edge as a chain of points. Springs pull each point toward its neighbours, and
 * circles drawn around the nodes push it away. PerformLayout first runs an optional core layouter
 * and can merge nodes that share a center into one representative. Initialize then builds a
 * uniform grid of obstacle circles, and RouteEdge works each selected edge one at a time on that
 * shared state until Cleanup drops it. RouteEdge leaves an edge straight unless a segment cuts an
 * obstacle; otherwise it refines the chain over levels of shrinking segment length and moves
 * points with adaptive step sizes until the energy settles or the iteration budget runs out.
 * Afterwards merged nodes are restored, self-loops are laid out separately, and temporary data
 * providers are removed.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Router
{
	public class OrganicEdgeRouter : ICoreLayoutStage
	{
		
		private const double EnergyFactor = 1.2;
		
		private const double CircleGap = 3.0;
		
		/// <summary>
		/// Optional stage run before routing; when set, CanLayout also defers to it.
		/// </summary>
		private ILayoutStage coreLayouter;
		
		/// <summary>
		/// Marker key that PerformLayout registers while it runs, so any CanLayout or PerformLayout
		/// call on the same graph during that time skips the node size check.
		/// </summary>
		private static readonly System.String NodeSizeCheckedDpKey = "y.layout.router.ORGANIC_EDGE_ROUTER_NODE_SIZE_CHECKED_DPKEY";

		/// <summary>
		/// Routing state shared by Initialize, RouteEdge and the force helpers; it is valid only
		/// between Initialize and Cleanup, which drops the graph, chain, grid and pool references.
		/// </summary>
		private LayoutGraph layoutGraph;
		private RectangleBase.Double bounds;
		private double totalEnergy;
		/// <summary>
		/// grid[row][column] lists every obstacle circle whose bounding square touches that cell,
		/// so the queries scan only cells near a segment.
		/// </summary>
		private ObjectList[][] grid;
		/// <summary>
		/// Points of the edge being routed, from the source end at FirstCell to the target end at
		/// LastCell; in this list Previous() steps toward LastCell and Next() toward FirstCell.
		/// </summary>
		private DoublyLinkedList chain;
		/// <summary>
		/// Recycled ForcePoints, reused by CreatePoint before new ones are allocated.
		/// </summary>
		private DoublyLinkedList pool;
		private double minEnergy;
		private double maxDistanceSquared;
		private double cellWidth;
		private double cellHeight;
		private int columnCount;
		private int rowCount;
		/// <summary>
		/// Incremented before each grid query and stored on each circle tested, so a circle
		/// registered in several cells is handled once per query.
		/// </summary>
		private int visitStamp;
		private ExtendedRandom random;
		private double initialStep;
		private double maxStep;
		private double minStep;
		/// <summary>
		/// Distance beyond a segment's bounding box within which grid cells are still searched for
		/// obstacles.
		/// </summary>
		private double influenceRadius;
		/// <summary>
		/// Circles belonging to the current edge's own end nodes are skipped in every obstacle and
		/// repulsion test.
		/// </summary>
		private int sourceIndex;
		private int targetIndex;
		/// <summary>
		/// Configured spacing; RouteEdge scales it temporarily for each refinement level and
		/// restores it before returning.
		/// </summary>
		private double minimalDistance;
		private bool usingBends;
		private bool routingAll;
		/// <summary>
		/// Optional boolean provider on edges; when absent every edge is routed, and when present
		/// only edges reporting true are routed.
		/// </summary>
		public static readonly System.Object RouteEdgeDpKey = "y.layout.router.OrganicEdgeRouter.ROUTE_EDGE_DPKEY";
		/// <summary>
		/// Every obstacle circle, one per node, in insertion order; ShrinkOverlappingCircles
		/// compares them pairwise.
		/// </summary>
		private ObjectList obstacles;
		
		public OrganicEdgeRouter()
			: this(10)
		{
		}

		/// <summary>
		/// When true, coincident nodes are merged before routing, overlapping circles are shrunk,
		/// and bends close to each other are dropped.
		/// </summary>
		private bool edgeNodeOverlapAllowed = true;

		/// <summary>
		/// minNodeDistance becomes the margin added around each node's circle and the base spacing
		/// of the refinement levels; the parameterless constructor uses 10.
		/// </summary>
		public OrganicEdgeRouter(double minNodeDistance)
		{
			this.minimalDistance = minNodeDistance;
		}

		public virtual bool CanLayout(LayoutGraph graph)
		{
			// The size check runs only if the marker isn't present; a zero-sized node makes it
			// throw, which is reported as false here instead of an exception.
			if (graph.GetDataProvider(NodeSizeCheckedDpKey) == null)
			{
				try
				{
					this.CheckNodeSizes(graph);
				}
				catch (System.ArgumentException)
				{
					return false;
				}
			}
			if (coreLayouter != null)
			{
				return coreLayouter.CanLayout(graph);
			}
			return true;
		}

		public virtual bool EdgeNodeOverlapAllowed
		{
			get
			{
				return edgeNodeOverlapAllowed;
			}
			set
			{
				this.edgeNodeOverlapAllowed = value;
			}
		}

		public virtual void PerformLayout(LayoutGraph graph)
		{
			bool keyAdded = false;
			// The check throws on zero-sized nodes before anything is changed; the marker is added
			// afterwards so nested calls made by the core layouter skip it.
			if (graph.GetDataProvider(NodeSizeCheckedDpKey) == null)
			{
				this.CheckNodeSizes(graph);
				graph.AddDataProvider(NodeSizeCheckedDpKey, DataProviderFactory.CreateConstantDataProvider(true));
				keyAdded = true;
			}
			if (coreLayouter != null)
			{
				coreLayouter.PerformLayout(graph);
			}
			// The hider and the edge map are needed only when coincident nodes are merged; the map
			// links each replacement edge to the original edge it stands for.
			GraphHider hider = new GraphHider(graph);
			IEdgeMap edgeMap = graph.CreateEdgeMap();
			NodeList collapsed = null;
			if (this.edgeNodeOverlapAllowed)
			{
				collapsed = this.CollapseCoincidentNodes(graph, edgeMap, hider);
			}
			// Sized for one circle per node; AddObstacle fills it during Initialize.
			this.obstacles = new ObjectList(graph.NodeCount);
			IDataAccessor routeFlags = null;
			if (this.Initialize(graph))
			{
				routeFlags = graph.GetDataProvider(RouteEdgeDpKey);
				IEdgeCursor ec = graph.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge = ec.Edge;
					// A null provider means every edge is routed; edges left out keep their
					// current path.
					if (routeFlags == null || routeFlags.GetBool(edge))
					{
						// Without UsingBends the existing bends are cleared, so the chain starts
						// from just the two end points.
						if (!this.usingBends)
						{
							LayoutHelper.ResetPath(graph, edge);
						}
						this.RouteEdge(edge);
						// A route that turns back on itself is dropped in favour of a straight
						// edge.
						if (this.HasSharpAngle(graph.GetPath(edge)))
						{
							LayoutHelper.ResetPath(graph, edge);
						}
					}
					ec.Next();
				}
				// Must follow the loop, because RouteEdge relies on the grid, chain and pool that
				// Cleanup discards.
				this.Cleanup();
			}
			// Runs after routing so the paths computed on representatives are copied back onto the
			// original edges.
			if (this.edgeNodeOverlapAllowed)
			{
				this.RestoreCollapsedNodes(collapsed, graph, edgeMap, hider);
			}
			graph.DisposeEdgeMap(edgeMap);
			// Self-loops are laid out by their own stage; edges not selected for routing are
			// reported through the negated flags as loops whose layout is kept.
			SelfLoopLayouter selfLoopLayouter = new SelfLoopLayouter();
			selfLoopLayouter.Style = CornerStyle.Rounded;
			if (routeFlags != null)
			{
				graph.AddDataProvider(SelfLoopLayouter.KeepSelfLoopLayoutDpKey, DataProviderFactory.CreateNegatedDataProvider(routeFlags));
			}
			selfLoopLayouter.PerformLayout(graph);
			if (routeFlags != null)
			{
				graph.RemoveDataProvider(SelfLoopLayouter.KeepSelfLoopLayoutDpKey);
			}
			// The marker is removed only when this call added it, so an outer caller's marker
			// survives.
			if (keyAdded)
			{
				graph.RemoveDataProvider(NodeSizeCheckedDpKey);
			}
		}

		/// <summary>
		/// True if any two consecutive segments make a turn whose angle, as measured by
		/// Vector2D.Angle, lies strictly between 90 and 270 degrees. Paths with two points or fewer
		/// are never sharp.
		/// </summary>
		private bool HasSharpAngle(PointPath path)
		{
			bool sharp = false;
			Point2D[] points = path.ToArray();
			if (points.Length > 2)
			{
				for (int index = 0; index < points.Length - 2; index++)
				{
					Point2D first = points[index];
					Point2D middle = points[index + 1];
					Point2D last = points[index + 2];
					Vector2D firstVector = new Vector2D(first, middle);
					Vector2D secondVector = new Vector2D(middle, last);
					double angle = Vector2D.GetAngle(firstVector, secondVector);
					double degrees = angle * 180.0 / 3.1415926535897931;
					if (degrees > 90.0 && degrees < 270.0)
					{
						sharp = true;
						break;
					}
				}
			}
			return sharp;
		}

		private void CheckNodeSizes(LayoutGraph graph)
		{
			this.CheckNodeSizes(graph, graph);
		}

		private void CheckNodeSizes(IDataProviderHost host, ILayoutDataProvider layout)
		{
			// Without grouping information every node is treated as a normal node.
			IDataAccessor groupFlags = host.GetDataProvider(GroupingKeys.GroupDpKey);
			if (groupFlags == null)
			{
				groupFlags = DataProviderFactory.CreateConstantDataProvider(false);
			}
			IIterator nodes = host.GetNodeObjects();
			while (nodes.HasNext)
			{
				object node = nodes.Next();
				if (groupFlags.GetBool(node))
				{
					this.ValidateGroupNodeSize(layout, node);
				}
				else
				{
					this.ValidateNodeSize(layout, node);
				}
			}
		}
		
		protected virtual void ValidateNodeSize(ILayoutDataProvider layout, object node)
		{
			INodeLayout bounds = layout.GetNodeLayout(node);
			// Zero width or height is rejected because it gives a node a degenerate size for
			// routing.
			if (bounds.Width == 0 || bounds.Height == 0)
			{
				throw new System.ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}
		
		protected virtual void ValidateGroupNodeSize(ILayoutDataProvider layout, object node)
		{
			INodeLayout bounds = layout.GetNodeLayout(node);
			if (bounds.Width == 0 || bounds.Height == 0)
			{
				throw new System.ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}
		
		private void RestoreCollapsedNodes(NodeList collapsed, LayoutGraph graph, IEdgeMap edgeMap, GraphHider hider)
		{
			if (collapsed == null)
			{
				return;
			}
			// Brings back the hidden original nodes and edges before their paths are restored and
			// the representatives are deleted.
			hider.UnhideAll();
			INodeCursor nc = collapsed.Nodes();
			while (nc.Ok)
			{
				Node node = nc.Node;
				IEdgeCursor ec = node.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge = ec.Edge;
					PointPath path = graph.GetPath(edge);
					// Each edge at a representative is a replacement, and its computed path is
					// copied to the original edge it stands for.
					Edge original = (Edge)edgeMap.Get(edge);
					graph.SetPath(original, path);
					ec.Next();
				}
				// Removing the representative also removes its replacement edges, leaving the
				// original structure.
				graph.RemoveNode(node);
				nc.Next();
			}
		}
		
		private Node CollapseNodes(NodeList nodes, LayoutGraph graph, IEdgeMap edgeMap, GraphHider hider)
		{
			// A single node needs no merging, and null signals that nothing was created.
			if (nodes.Count < 2)
			{
				return null;
			}
			// The representative is as large as the widest and tallest member and sits on their
			// shared center, so its obstacle circle covers every member.
			Node representative = graph.CreateNode();
			double maxWidth = 0.0;
			double maxHeight = 0.0;
			INodeCursor sizeCursor = nodes.Nodes();
			while (sizeCursor.Ok)
			{
				Node node = sizeCursor.Node;
				maxWidth = System.Math.Max(maxWidth, graph.GetWidth(node));
				maxHeight = System.Math.Max(maxHeight, graph.GetHeight(node));
				sizeCursor.Next();
			}
			graph.SetSize(representative, maxWidth, maxHeight);
			graph.SetCenter(representative, graph.GetCenter(nodes.FirstNode()));
			INodeCursor nc = nodes.Nodes();
			while (nc.Ok)
			{
				Node node = nc.Node;
				IEdgeCursor ec = node.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge = ec.Edge;
					PointPath path = graph.GetPath(edge);
					Edge replacement;
					// Each incident edge is re-created at the representative, keeping its other
					// end and its path, and the original is hidden until RestoreCollapsedNodes.
					if (edge.Source == node)
					{
						replacement = graph.CreateEdge(representative, edge.Target);
					}
					else
					{
						replacement = graph.CreateEdge(edge.Source, representative);
					}
					graph.SetPath(replacement, path);
					edgeMap.Set(replacement, edge);
					hider.HideEdge(edge);
					ec.Next();
				}
				// Hiding members leaves only the representative as an obstacle at this position.
				hider.HideNode(node);
				nc.Next();
			}
			return representative;
		}

		private NodeList CollapseCoincidentNodes(LayoutGraph graph, IEdgeMap edgeMap, GraphHider hider)
		{
			NodeList representatives = new NodeList();

			if (graph.NodeCount >= 2)
			{
				Node[] nodes = graph.GetNodeArray();
				// Sorting by center X, then Y, places nodes with identical centers next to each
				// other, so each group is one run in the array.
				SortHelper.Sort(nodes, new PositionComparer(graph));
				Point2D currentCenter = graph.GetCenter(nodes[0]);
				NodeList group = new NodeList(nodes[0]);
				for (int index = 1; index < nodes.Length; index++)
				{
					Node node = nodes[index];
					Point2D center = graph.GetCenter(node);
					// Only exact equality of centers joins a group; nearly equal centers stay
					// separate.
					if (currentCenter.Equals(center))
					{
						group.Add(node);
					}
					else
					{
						// A run has ended, so it is merged if it has at least two members and a
						// new run starts with this node.
						if (group.Count > 1)
						{
							Node representative = this.CollapseNodes(group, graph, edgeMap, hider);
							representatives.Add(representative);
						}
						currentCenter = center;
						group.Clear();
						group.Add(node);
					}
				}
				// The last run has no following node to end it, so it is handled after the loop.
				if (group.Count > 1)
				{
					Node representative = this.CollapseNodes(group, graph, edgeMap, hider);
					representatives.Add(representative);
				}
			}
			return representatives;
		}

		private bool Initialize(LayoutGraph graph)
		{
			layoutGraph = graph;
			chain = new DoublyLinkedList();
			pool = new DoublyLinkedList();
			bounds = new RectangleBase.Double();
			// The grid covers the graph bounds with about N + 1 cells, shaped to the bounds'
			// aspect ratio. Example: N = 15 and bounds 400 x 200 give ceil(4 * 2) = 8 columns,
			// ceil(16 / 8) = 2 rows and cells 50 wide and 100 high.
			Rectangle box = graph.GetBounds();
			bounds.SetFrame(box.x, box.y, box.width, box.height);
			random = new ExtendedRandom(42L);
			int cellCount = 1 + graph.N;
			columnCount = System.Math.Max(1, MathUtils.ToInt(System.Math.Ceiling(System.Math.Sqrt((double)cellCount) * bounds.width / bounds.height)));
			rowCount = System.Math.Max(1, MathUtils.ToInt(System.Math.Ceiling((double)cellCount / (double)columnCount)));
			cellWidth = bounds.width / columnCount;
			cellHeight = bounds.height / rowCount;
			grid = new ObjectList[rowCount][];
			for (int row = 0; row < rowCount; row++)
			{
				grid[row] = new ObjectList[columnCount];
			}
			// Initial capacity per cell: 5 plus a share of the nodes; in the example 15 / 64 adds
			// 0.
			int capacity = 5 + graph.N / (4 * rowCount * columnCount);
			for (int row = rowCount - 1; row >= 0; row--)
			{
				ObjectList[] cells = grid[row];
				for (int column = columnCount - 1; column >= 0; column--)
				{
					cells[column] = new ObjectList(capacity);
				}
			}
			INodeCursor nc = graph.CreateNodeCursor();
			while (nc.Ok)
			{
				Node node = nc.Node;
				INodeLayout nodeLayout = graph.GetNodeLayout(node);
				// Each node becomes a circle widened by minimalDistance, registered in the grid
				// cells it touches.
				AddObstacle(node.Index, nodeLayout.X, nodeLayout.Y, nodeLayout.Width, nodeLayout.Height, minimalDistance);
				nc.Next();
			}
			// Circles of nodes that sit close together are shrunk so routes can pass between them;
			// they keep their grid cells, which were chosen for the larger radius and so still
			// cover them.
			if (edgeNodeOverlapAllowed)
			{
				ShrinkOverlappingCircles();
			}
			// Sets the step and distance parameters from the configured spacing; RouteEdge
			// overrides them per level.
			this.SetParameters(minimalDistance);
			visitStamp = 0;
			return graph != null;
		}

		/// <summary>
		/// For each pair whose base circles plus a gap of 3 overlap, both base radii are scaled by
		/// distance / required and each circle keeps its smallest result. Example: base radii 20
		/// and 30 at distance 40 need 53, so the ratio is about 0.755 and the radii become about
		/// 15.1 and 22.6. Circles sharing a center get radius 0.
		/// </summary>
		private void ShrinkOverlappingCircles()
		{
			for (int first = 0; first < obstacles.Count; first++)
			{
				ObstacleCircle firstCircle = (ObstacleCircle)obstacles.Get(first);
				for (int second = first + 1; second < obstacles.Count; second++)
				{
					ObstacleCircle secondCircle = (ObstacleCircle)obstacles.Get(second);
					double distance = Point2D.Distance(firstCircle.CenterX, firstCircle.CenterY, secondCircle.CenterX, secondCircle.CenterY);
					double required = firstCircle.BaseRadius + secondCircle.BaseRadius + 3.0;
					if (distance < required)
					{
						double ratio = distance / required;
						double firstRadius = firstCircle.BaseRadius * ratio;
						double secondRadius = secondCircle.BaseRadius * ratio;
						firstCircle.Radius = System.Math.Min(firstCircle.Radius, firstRadius);
						secondCircle.Radius = System.Math.Min(secondCircle.Radius, secondRadius);
					}
				}
			}
		}
		
		private void AddObstacle(int nodeIndex, double x, double y, double width, double height, double margin)
		{
			// Radius is half the node's diagonal plus the margin; a 40 x 30 node with margin 10
			// gets 25 + 10 = 35. The circle is centered on the node and has repulsion weight 2.
			double radius = System.Math.Sqrt(width * width + height * height) * 0.5 + margin;
			ObstacleCircle circle = new ObstacleCircle(nodeIndex, x + width / 2.0, y + height / 2.0, radius, 2.0);
			obstacles.Add(circle);
			this.RegisterObstacle(circle);
		}
		
		private void RegisterObstacle(ObstacleCircle circle)
		{
			// The circle's bounding square is mapped to grid cells, clamped to the grid, and the
			// circle is added to every cell in that range.
			int minColumn = System.Math.Max(0, MathUtils.ToInt((circle.CenterX - circle.Radius - bounds.x) / cellWidth));
			int minRow = System.Math.Max(0, MathUtils.ToInt((circle.CenterY - circle.Radius - bounds.y) / cellHeight));
			int maxColumn = System.Math.Min(columnCount - 1, MathUtils.ToInt((circle.CenterX + circle.Radius - bounds.x) / cellWidth));
			int maxRow = System.Math.Min(rowCount - 1, MathUtils.ToInt((circle.CenterY + circle.Radius - bounds.y) / cellHeight));
			for (int row = minRow; row <= maxRow; row++)
			{
				ObjectList[] cells = grid[row];
				for (int column = minColumn; column <= maxColumn; column++)
				{
					cells[column].Add(circle);
				}
			}
		}
		
		private bool IntersectsObstacle(double x1, double y1, double x2, double y2, int ignoredIndex1, int ignoredIndex2)
		{
			double dx = x2 - x1;
			double dy = y2 - y1;
			double length = System.Math.Sqrt(dx * dx + dy * dy);
			// Cells are searched over the segment's bounding box widened by influenceRadius; the
			// upper bounds are exclusive, hence the + 1 before clamping.
			int minColumn = MathUtils.ToInt(System.Math.Floor((System.Math.Min(x1, x2) - bounds.x - influenceRadius) / cellWidth));
			int minRow = MathUtils.ToInt(System.Math.Floor((System.Math.Min(y1, y2) - bounds.y - influenceRadius) / cellHeight));
			int maxColumn = MathUtils.ToInt(System.Math.Floor((System.Math.Max(x1, x2) - bounds.x + influenceRadius) / cellWidth)) + 1;
			int maxRow = MathUtils.ToInt(System.Math.Floor((System.Math.Max(y1, y2) - bounds.y + influenceRadius) / cellHeight)) + 1;
			minColumn = System.Math.Max(0, minColumn);
			minRow = System.Math.Max(0, minRow);
			maxColumn = System.Math.Min(maxColumn, grid[0].Length);
			maxRow = System.Math.Min(maxRow, grid.Length);
			// A fresh stamp, so circles met again in other cells are skipped.
			visitStamp++;
			for (int row = minRow; row < maxRow; row++)
			{
				ObjectList[] cells = grid[row];
				for (int column = minColumn; column < maxColumn; column++)
				{
					ObjectList cell = cells[column];
					for (int k = cell.Count - 1; k >= 0; k--)
					{
						ObstacleCircle circle = (ObstacleCircle)cell.Get(k);
						if (circle.VisitStamp == visitStamp)
						{
							continue;
						}
						circle.VisitStamp = visitStamp;
						if (circle.NodeIndex == ignoredIndex1
							|| circle.NodeIndex == ignoredIndex2)
						{
							continue;
						}
						// offset is the part of the vector from the start to the center that is
						// perpendicular to the segment, so lineDistance is the center's distance
						// from the infinite line.
						double relX = circle.CenterX - x1;
						double relY = circle.CenterY - y1;
						double projection = (relX * dx + relY * dy) / length;
						double factor = -projection / length;
						double offsetX = relX + factor * dx;
						double offsetY = relY + factor * dy;
						double lineDistance = System.Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
						// A line farther away than the radius cannot cross the circle.
						if (lineDistance > circle.Radius)
						{
							continue;
						}
						// A start or end point inside the circle counts as crossing.
						double startDistance = System.Math.Sqrt(relX * relX + relY * relY);
						if (startDistance < circle.Radius)
						{
							return true;
						}
						double endX = circle.CenterX - x2;
						double endY = circle.CenterY - y2;
						double endDistance = System.Math.Sqrt(endX * endX + endY * endY);
						if (endDistance < circle.Radius)
						{
							return true;
						}
						// Otherwise the segment crosses only if the center's foot on the line lies
						// between the two end points.
						if (projection >= 0 && projection < length)
						{
							if (lineDistance < circle.Radius)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}
		
		private void SetParameters(double distance)
		{
			// Example with distance 10: initial step 2, maximum step 6, minimum step 0.1,
			// maxDistanceSquared 400, minEnergy 25 and influenceRadius 120. The distance is also
			// stored in minimalDistance.
			initialStep = 1.5 + distance * 0.05;
			minimalDistance = distance;
			maxStep = distance * 0.6;
			minStep = 0.1;
			maxDistanceSquared = 2.0 * distance;
			maxDistanceSquared *= maxDistanceSquared;
			minEnergy = 0.5 * distance;
			minEnergy *= minEnergy;
			influenceRadius = 2.0 * distance + 100.0;
		}
		
		private void Cleanup()
		{
			layoutGraph = null;
			chain = null;
			grid = null;
			pool = null;
		}

		private void RouteEdge(Edge edge)
		{
			Node source = edge.Source;
			Node target = edge.Target;
			sourceIndex = source.Index;
			targetIndex = target.Index;
			IEdgeLayout edgeLayout = layoutGraph.GetEdgeLayout(edge);
			chain.Clear();
			// End points are the node centers shifted by the edge's port offsets.
			Point2D offset = edgeLayout.TargetPoint;
			INodeLayout nodeLayout = layoutGraph.GetNodeLayout(target);
			Point2D end = new Point2D(nodeLayout.X + nodeLayout.Width * 0.5 + offset.XValue, nodeLayout.Y + nodeLayout.Height * 0.5 + offset.YValue);
			offset = edgeLayout.SourcePoint;
			nodeLayout = layoutGraph.GetNodeLayout(source);
			Point2D start = new Point2D(nodeLayout.X + nodeLayout.Width * 0.5 + offset.XValue, nodeLayout.Y + nodeLayout.Height * 0.5 + offset.YValue);
			// Routing starts at level 6 with spacing distance * 64; distance keeps the configured
			// value for the later levels and for the restore at the end.
			int level = 6;
			double distance = this.minimalDistance;
			this.minimalDistance = distance * (1 << level);
			this.SetParameters(this.minimalDistance);
			totalEnergy = 0.0;
			// The chain is built from the target end: the target point is added last, then bends
			// are added at the front from the last bend backward, and the source point is added at
			// the front.
			ForcePoint point = this.CreatePoint(end.XValue, end.YValue);
			point.ChainCell = chain.AddLast(point);
			if (edgeLayout.GetPointCount() > 0)
			{
				Point2D last = new Point2D(end.XValue, end.YValue);
				for (int k = edgeLayout.GetPointCount() - 1; k >= 0; k--)
				{
					Point2D bend = edgeLayout.GetPoint(k);
					// With overlap allowed, a bend closer than distance + 20 to the previously
					// kept point is dropped; with distance 10 that means closer than 30.
					if (!this.edgeNodeOverlapAllowed || Point2D.Distance(last, bend) >= distance + 20)
					{
						point = this.CreatePoint(bend.XValue, bend.YValue);
						point.ChainCell = chain.AddFirst(point);
						last = bend;
					}
				}
			}
			point = this.CreatePoint(start.XValue, start.YValue);
			point.ChainCell = chain.AddFirst(point);
			// RoutingAll forces optimisation; otherwise the chain is optimised only if some
			// segment cuts an obstacle of a node other than the edge's ends.
			bool blocked = false;
			if (routingAll)
			{
				blocked = true;
			}
			else
			{
				LinkedNode lastCell = chain.LastCell;
				for (LinkedNode cell = chain.FirstCell;
					cell != lastCell;
					cell = cell.Previous())
				{
					ForcePoint segmentStart = (ForcePoint)cell.Info;
					ForcePoint segmentEnd = (ForcePoint)cell.Previous().Info;
					blocked = this.IntersectsObstacle(segmentStart.PosX, segmentStart.PosY, segmentEnd.PosX, segmentEnd.PosY, sourceIndex, targetIndex);
					if (blocked)
					{
						break;
					}
				}
			}
			if (blocked)
			{
				// Adds points by halving the spacing level by level until the chain has 8 points
				// or level 0 is reached.
				while (chain.Count < 8 && level > 0)
				{
					level--;
					this.minimalDistance = distance * (1 << level);
					this.SetParameters(this.minimalDistance);
					this.Subdivide(this.minimalDistance);
				}
				// One Force instance is reused by every ComputeForce call. minSpacing stops
				// refinement: levels are worked while distance * 2^level stays above max(10, 0.2 *
				// distance).
				Force force = new Force();
				this.ResetSteps(this.initialStep);
				int currentLevel = System.Math.Max(level, 1);
				bool firstPass = true;
				double minSpacing = System.Math.Max(10, distance * 0.2);
				// Example with distance 10 and level 3: passes run with spacings 80, 40 and 20,
				// using levels 2, 1 and 0 and 110, 130 and 150 iterations; spacing 10 is not above
				// 10, so the loop ends. The first pass keeps the chain from the coarsening loop.
				while (distance * (1 << currentLevel) > minSpacing && currentLevel >= 0)
				{
					if (!firstPass)
					{
						this.minimalDistance = distance * (1 << currentLevel);
						this.SetParameters(this.minimalDistance);
						this.Subdivide(this.minimalDistance);
						this.ResetSteps(this.initialStep);
					}
					firstPass = false;
					currentLevel--;
					// Each pass runs 30 rounds unconditionally; after that each round costs one
					// iteration, and the pass stops once the average squared step per point drops
					// below 1.2 * (currentLevel + 2).
					int iterations = 150 - currentLevel * 20;
					int rounds = 30;
					while (true)
					{
						if (rounds-- <= 0)
						{
							if (iterations-- <= 0)
							{
								break;
							}
							if (totalEnergy / chain.Count < 1.2 * (currentLevel + 2))
							{
								break;
							}
						}
						if (chain.Count > 2)
						{
							LinkedNode lastCell = chain.LastCell;
							// The source point is fixed and gets no repulsion of its own, so its
							// displacement is cleared here.
							ForcePoint head = (ForcePoint)chain.FirstCell.Info;
							head.DisplacementX = head.DisplacementY = head.Unused = 0.0;
							// Repulsion runs from start to end because ComputeRepulsion assigns a
							// point's displacement and then adds to its predecessor's; walking
							// backward would overwrite those additions.
							for (LinkedNode cell = chain.FirstCell.Previous();
								cell != null;
								cell = cell.Previous())
							{
								this.ComputeRepulsion((ForcePoint)cell.Info);
							}
							// Forces and steps are computed for interior points only, since both
							// end points stay fixed.
							for (LinkedNode cell = chain.FirstCell.Previous(); cell != lastCell; cell = cell.Previous())
							{
								ForcePoint current = (ForcePoint)cell.Info;
								double length = this.ComputeForce(current, force);
								this.UpdateStep(current, force, length);
							}
							// Points move only after every force of this round has been computed,
							// so all forces use the same positions.
							for (LinkedNode cell = chain.FirstCell.Previous(); cell != lastCell; cell = cell.Previous())
							{
								this.MovePoint((ForcePoint)cell.Info);
							}
						}
						// A chain of just the two end points has nothing to move, so the pass ends
						// after its unconditional rounds.
						if (chain.Count < 3)
						{
							iterations = 0;
						}
					}
				}
			}
			// The old bends are replaced by the chain's interior points, written from source to
			// target; a two-point chain leaves a straight edge.
			edgeLayout.ClearPoints();
			if (chain.Count > 2)
			{
				this.RemoveCollinearPoints();
				LinkedNode lastCell = chain.LastCell;
				LinkedNode cell = chain.FirstCell.Previous();
				while (cell != lastCell)
				{
					ForcePoint current = (ForcePoint)cell.Info;
					edgeLayout.AddPoint(current.PosX, current.PosY);
					cell = cell.Previous();
				}
			}
			// All chain points go back to the pool, and the configured spacing is restored for the
			// next edge.
			this.ReleaseAllPoints();
			this.minimalDistance = distance;
		}
		
		private void RemoveCollinearPoints()
		{
			// Squared distance limit: points within 0.5 of the line through the last two kept
			// points are treated as lying on it.
			double threshold = 0.25;
			if (chain.Count < 3)
			{
				return;
			}
			LinkedNode cell = chain.FirstCell;
			ForcePoint point = (ForcePoint)cell.Info;
			double firstX = point.PosX;
			double firstY = point.PosY;
			cell = cell.Previous();
			point = (ForcePoint)cell.Info;
			double secondX = point.PosX;
			double secondY = point.PosY;
			for (cell = cell.Previous();
				cell != null;
				cell = cell.Previous())
			{
				point = (ForcePoint)cell.Info;
				double lineX = secondX - firstX;
				double lineY = secondY - firstY;
				double currentX = point.PosX;
				double currentY = point.PosY;
				double relX = currentX - firstX;
				double relY = currentY - firstY;
				// offset is the current point's distance vector from the line through first and
				// second, with the same projection as in IntersectsObstacle.
				double factor = -(relX * lineX + relY * lineY) / (lineX * lineX + lineY * lineY);
				double offsetX = relX + factor * lineX;
				double offsetY = relY + factor * lineY;
				// When the current point lies on the line, the middle point, cell.Next(), is
				// removed and first stays as the line's anchor; otherwise the anchor advances. End
				// points are never removed.
				if (offsetX * offsetX + offsetY * offsetY < threshold)
				{
					this.ReleasePoint((ForcePoint)chain.RemoveCell(cell.Next()));
				}
				else
				{
					firstX = secondX;
					firstY = secondY;
				}
				secondX = currentX;
				secondY = currentY;
			}
		}
		
		private ForcePoint CreatePoint(double x, double y)
		{
			// Pooled points are reset before reuse so no force history carries over from an
			// earlier edge.
			if (pool.Count > 0)
			{
				ForcePoint point = (ForcePoint)pool.Pop();
				point.Reset();
				point.PosX = x;
				point.PosY = y;
				return point;
			}
			else
			{
				return new ForcePoint(x, y);
			}
		}
		
		private void ReleasePoint(ForcePoint point)
		{
			pool.Push(point);
		}
		
		private void ReleaseAllPoints()
		{
			// Hands every chain point back to the pool; RouteEdge clears the chain before it is
			// used again.
			pool.AppendAll(chain);
		}
		
		private void ResetSteps(double step)
		{
			LinkedNode lastCell = chain.LastCell;
			for (LinkedNode cell = chain.FirstCell.Previous();
				cell != lastCell;
				cell = cell.Previous())
			{
				ForcePoint point = (ForcePoint)cell.Info;
				point.Reset();
				point.Step = step;
			}
			// totalEnergy is the sum of squared steps of the interior points plus a constant;
			// UpdateStep then keeps it current by subtracting each old square and adding the new
			// one.
			totalEnergy = 2.4 + (chain.Count - 2) * (step * step);
		}
		
		private void Subdivide(double maxLength)
		{
			// Each segment is split between its predecessor and this cell; the new points go
			// before to, and the loop moves on from to, so they are not split again.
			for (LinkedNode cell = chain.FirstCell.Previous(); cell != null; cell = cell.Previous())
			{
				SubdivideSegment((ForcePoint)cell.Next().Info, (ForcePoint)cell.Info, maxLength);
			}
		}
		
		private void SubdivideSegment(ForcePoint from, ForcePoint to, double maxLength)
		{
			double dx = to.PosX - from.PosX;
			double dy = to.PosY - from.PosY;
			double length = System.Math.Sqrt(dx * dx + dy * dy);
			if (length <= maxLength)
			{
				return;
			}
			// Adds ceil(length / maxLength) - 1 evenly spaced points, capped at 10. Example:
			// length 100 and maxLength 30 give 3 points at steps of 25.
			int count = System.Math.Min(10, MathUtils.ToInt(System.Math.Ceiling(length / maxLength)) - 1);
			double stepX = dx / (count + 1);
			double stepY = dy / (count + 1);
			double x = from.PosX + stepX;
			double y = from.PosY + stepY;
			for (int k = 0; k < count; k++)
			{
				ForcePoint point = this.CreatePoint(x, y);
				point.ChainCell = chain.InsertBefore(point, to.ChainCell);
				x += stepX;
				y += stepY;
			}
		}

		/// <summary>
		/// Sums the repulsion of nearby obstacles on the segment from the predecessor to point,
		/// assigns the total to point's displacement and adds it to the predecessor's, so each
		/// interior point collects forces from both of its segments.
		/// </summary>
		private void ComputeRepulsion(ForcePoint point)
		{
			visitStamp += 1; // The visit stamp avoids expensive marking and unmarking of obstacles as visited.
			ForcePoint adjacent = (ForcePoint)point.ChainCell.Next().Info;
			double forceX, forceY;
			forceX = forceY = 0.0;
			double dx = (point.PosX - adjacent.PosX);
			double dy = (point.PosY - adjacent.PosY);
			double length = System.Math.Sqrt(dx * dx + dy * dy);
			// A zero-length segment gets no force, and point's displacement is set to zero.
			if (length > 1.0E-006)
			{
				double inverse = 1.0 / length;
				double dirX = dx * inverse;
				double dirY = dy * inverse;
				int minColumn = MathUtils.ToInt(System.Math.Floor((System.Math.Min(point.PosX, adjacent.PosX)
					- bounds.x - (influenceRadius)) / cellWidth));
				int minRow = MathUtils.ToInt(System.Math.Floor((System.Math.Min(point.PosY, adjacent.PosY)
					- bounds.y - (influenceRadius)) / cellHeight));
				int maxColumn = MathUtils.ToInt(System.Math.Floor((System.Math.Max(point.PosX, adjacent.PosX)
					- bounds.x + (influenceRadius)) / cellWidth)) + 1;
				int maxRow = MathUtils.ToInt(System.Math.Floor((System.Math.Max(point.PosY, adjacent.PosY)
					- bounds.y + (influenceRadius)) / cellHeight)) + 1;
				minColumn = System.Math.Max(0, minColumn);
				minRow = System.Math.Max(0, minRow);
				maxColumn = System.Math.Min(maxColumn, grid[0].Length);
				maxRow = System.Math.Min(maxRow, grid.Length);
				for (int row = minRow; row < maxRow; row++)
				{
					ObjectList[] cells = grid[row];
					for (int column = minColumn; column < maxColumn; column++)
					{
						ObjectList cell = cells[column];
						for (int k = cell.Count - 1; k >= 0; k--)
						{
							ObstacleCircle circle = (ObstacleCircle)cell.Get(k);
							if (circle.VisitStamp == visitStamp)
								continue;
							circle.VisitStamp = visitStamp;
							if (circle.NodeIndex == sourceIndex)
								continue;
							if (circle.NodeIndex == targetIndex)
								continue;
							double relX = circle.CenterX - adjacent.PosX;
							double relY = circle.CenterY - adjacent.PosY;
							double adjacentDistance = System.Math.Sqrt(relX * relX + relY * relY);
							double pointRelX = circle.CenterX - point.PosX;
							double pointRelY = circle.CenterY - point.PosY;
							double pointDistance = System.Math.Sqrt(pointRelX * pointRelX + pointRelY * pointRelY);
							// For a short segment, circles whose centers are farther than
							// influenceRadius + radius from both end points are ignored.
							if (length < influenceRadius)
							{
								if (adjacentDistance > influenceRadius + circle.Radius
									&& pointDistance > influenceRadius + circle.Radius)
									continue;
							}
							// normal points from the circle's center toward the segment's line; if
							// the center lies on the line, a perpendicular of the segment
							// direction is used with a tiny distance instead.
							double projection = (relX * dx + relY * dy) / length;
							double factor = -projection / length;
							double offsetX = relX + factor * dx;
							double offsetY = relY + factor * dy;
							double distance = System.Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
							double normalX, normalY;
							if (distance != 0)
							{
								double scale = -1 / distance;
								normalX = offsetX * scale;
								normalY = offsetY * scale;
							}
							else
							{
								normalX = dirY;
								normalY = -dirX;
								distance = 1.0E-005;
							}
							double ratio = 0.999999;
							double along;
							if (!(distance > 0))
							{
								distance = 1.0E-007 * (distance + circle.Radius);
								along = -projection;
							}
							else if (projection < 0)
							{
								// projection before p1
								if (circle.Radius < adjacentDistance)
								{
									// The height is shrunk in proportion to the circle's radius so
									// that the circle's surface, not its center, sets the
									// strength.
									along = -projection + projection * circle.Radius / adjacentDistance;
									distance *= 1.0 - circle.Radius / adjacentDistance;
								}
								else
								{
									along = -projection + projection * ratio;
									distance *= 1.0 - ratio;
								}
							}
							else if (projection > length)
							{
								// projection after p2
								if (circle.Radius < pointDistance)
								{
									along = -projection + (projection - length) * circle.Radius / pointDistance;
									distance *= 1.0 - circle.Radius / pointDistance;
								}
								else
								{
									along = -projection + (projection - length) * ratio;
									distance *= 1.0 - ratio;
								}
							}
							else
							{
								// projection between p1,p2
								along = -projection;
								// When the foot lies on the segment, the height becomes the
								// distance to the circle's surface, or a tiny fraction of it if
								// the line passes inside the circle.
								if (circle.Radius < distance)
								{
									distance -= circle.Radius;
								}
								else
								{
									distance *= 1.0 - ratio;
								}
							}
							// so we have a repelling force
							double alongEnd = along + length;
							double distanceSquared = distance * distance;
							double alongSquared = along * along;
							double alongEndSquared = alongEnd * alongEnd;
							double startLength = System.Math.Sqrt(alongSquared + distanceSquared);
							double endLength = System.Math.Sqrt(alongEndSquared + distanceSquared);
							double parallel, perpendicular;
							// These are the closed-form integrals, over the segment, of an
							// inverse-square push of strength Weight along and across the segment.
							parallel = circle.Weight * (1 / startLength - 1 / endLength);
							perpendicular = circle.Weight * (distance * (alongEnd / (distanceSquared * endLength) - along / (distanceSquared * startLength)));
							forceX += dirX * parallel + normalX * perpendicular;
							forceY += dirY * parallel + normalY * perpendicular;
						}
					}
				}
				// The same total force is added to both ends of the segment.
				adjacent.DisplacementX += forceX;
				adjacent.DisplacementY += forceY;
			}
			point.DisplacementX = forceX;
			point.DisplacementY = forceY;
		}
		
		private double ComputeForce(ForcePoint point, Force force)
		{
			double forceX;
			double forceY;
			// Springs of strength 3 pull toward both neighbours, repulsion is added, and a seeded
			// jitter in [-0.5, 0.5) per axis breaks ties. Example: a point at (0, 0) between (10,
			// 0) and (-4, 0) gets 3 * 10 - 3 * 4 = 18 in X before repulsion and jitter. Returns
			// the magnitude.
			ForcePoint firstNeighbor = (ForcePoint)point.ChainCell.Next().Info;
			double firstDx = firstNeighbor.PosX - point.PosX;
			double firstDy = firstNeighbor.PosY - point.PosY;
			double firstSpring = 3;
			forceX = firstDx * firstSpring;
			forceY = firstDy * firstSpring;
			ForcePoint secondNeighbor = (ForcePoint)point.ChainCell.Previous().Info;
			double secondDx = secondNeighbor.PosX - point.PosX;
			double secondDy = secondNeighbor.PosY - point.PosY;
			double secondSpring = 3;
			forceX += secondDx * secondSpring;
			forceY += secondDy * secondSpring;
			forceX += point.DisplacementX;
			forceY += point.DisplacementY;
			forceX += random.NextDoubleInRange(-0.5, 0.5);
			forceY += random.NextDoubleInRange(-0.5, 0.5);
			force.ForceX = forceX;
			force.ForceY = forceY;
			return System.Math.Sqrt(forceX * forceX + forceY * forceY);
		}
		
		private void UpdateStep(ForcePoint point, Force force, double length)
		{
			// Near-zero forces leave the point's state untouched. Otherwise the step grows by 0.45
			// * cosine when this and the last cosine share a sign, and changes by 0.15 * cosine
			// when they don't; Weight stores the cosine for the next round.
			if (length > 1.0E-005)
			{
				point.PreviousForceLength = point.ForceLength;
				point.PreviousForceX = point.ForceX;
				point.PreviousForceY = point.ForceY;
				point.ForceX = force.ForceX;
				point.ForceY = force.ForceY;
				point.ForceLength = length;
				double dot = point.ForceX * point.PreviousForceX + point.ForceY * point.PreviousForceY;
				double cosine = dot / (point.ForceLength * point.PreviousForceLength);
				// Example: step 2 and cosine 0.8 after 0.5 give 2.36; cosine -0.8 after 0.5 gives
				// 1.88. The result is clamped to minStep..maxStep.
				totalEnergy -= point.Step * point.Step;
				if (point.Weight * cosine > 0)
				{
					point.Step += cosine * 0.45;
				}
				else
				{
					point.Step += cosine * 0.15;
				}
				if (point.Step > maxStep)
				{
					point.Step = maxStep;
				}
				else if (point.Step < minStep)
				{
					point.Step = minStep;
				}
				totalEnergy += point.Step * point.Step;
				point.Weight = cosine;
			}
		}
		
		private void MovePoint(ForcePoint point)
		{
			if (point.ForceLength > 0)
			{
				// The point moves a distance of Step along the direction of its force.
				double factor = point.Step / point.ForceLength;
				if (factor > 0)
				{
					point.PosX += factor * point.ForceX;
					point.PosY += factor * point.ForceY;
				}
			}
		}
		
		public virtual ILayoutStage CoreLayouter
		{
			get
			{
				return coreLayouter;
			}
			set
			{
				coreLayouter = value;
			}
		}
		
		public virtual double MinimalDistance
		{
			get
			{
				return this.minimalDistance;
			}
			set
			{
				this.minimalDistance = value;
			}
		}
		
		/// <summary>
		/// When false, existing bends are discarded before routing; when true they seed the chain.
		/// </summary>
		public virtual bool UsingBends
		{
			get
			{
				return this.usingBends;
			}
			set
			{
				this.usingBends = value;
			}
		}
		
		/// <summary>
		/// When true, every selected edge is optimised even if its straight segments cut no
		/// obstacle.
		/// </summary>
		public virtual bool RoutingAll
		{
			get
			{
				return this.routingAll;
			}
			set
			{
				this.routingAll = value;
			}
		}
		
		/// <summary>
		/// Returns a stage that enlarges nodes around a separate core layout; it reads this
		/// router's minimalDistance.
		/// </summary>
		public virtual ICoreLayoutStage CreateAdapter()
		{
			return new CoreLayouterAdapter(this);
		}
		
		/// <summary>
		/// Orders nodes by center X, then center Y, so nodes with equal centers sort next to each
		/// other.
		/// </summary>
		internal class PositionComparer : System.Collections.IComparer
		{
			private LayoutGraph graph;
			internal PositionComparer(LayoutGraph graph)
			{
				this.graph = graph;
			}
			public virtual int Compare(System.Object o1, System.Object o2)
			{
				Node first = (Node)o1;
				Node second = (Node)o2;
				Point2D firstCenter = this.graph.GetCenter(first);
				Point2D secondCenter = this.graph.GetCenter(second);
				if (firstCenter.X < secondCenter.X)
				{
					return - 1;
				}
				if (firstCenter.X > secondCenter.X)
				{
					return 1;
				}
				if (firstCenter.Y < secondCenter.Y)
				{
					return - 1;
				}
				if (firstCenter.Y > secondCenter.Y)
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Orders circles by decreasing Radius.
		/// </summary>
		internal class RadiusComparer : System.Collections.IComparer
		{
			public virtual int Compare(object o1, object o2)
			{
				ObstacleCircle first = (ObstacleCircle)o1;
				ObstacleCircle second = (ObstacleCircle)o2;
				if (first.Radius < second.Radius)
				{
					return 1;
				}
				else if (first.Radius > second.Radius)
				{
					return - 1;
				}
				else
				{
					return 0;
				}
			}
		}

		internal class ObstacleCircle
		{
			public double CenterX;
			public double CenterY;
			public double unusedX;
			public double unusedY;
			/// <summary>
			/// Starts at -1; Initialize resets the stamp to 0 and each query increments it before
			/// use, so no fresh circle matches.
			/// </summary>
			public int VisitStamp;
			public double Radius;
			/// <summary>
			/// Unshrunk radius, so each pair's shrink factor applies to the original size and
			/// repeated shrinks keep the smallest result.
			/// </summary>
			public double BaseRadius;
			/// <summary>
			/// Strength of the circle's repulsion in ComputeRepulsion.
			/// </summary>
			public double Weight;
			public int NodeIndex;
			
			public ObstacleCircle(int nodeIndex, double centerX, double centerY, double radius, double weight)
			{
				this.CenterX = centerX;
				this.CenterY = centerY;
				this.NodeIndex = nodeIndex;
				this.Radius = radius;
				this.BaseRadius = radius;
				this.Weight = weight;
				this.VisitStamp = - 1;
			}
		}

		/// <summary>
		/// A point of the edge chain with its position, adaptive step and force history.
		/// </summary>
		internal class ForcePoint
		{
			public double Step;
			public double PosX;
			public double PosY;
			public double ForceX;
			public double ForceY;
			public double ForceLength;
			public double PreviousForceLength;
			/// <summary>
			/// Holds the cosine between the last two forces, which UpdateStep uses to choose
			/// between the 0.45 and 0.15 step factors.
			/// </summary>
			public double Weight;
			/// <summary>
			/// The point's cell in chain, used to reach its neighbours and as the anchor for
			/// inserted points.
			/// </summary>
			public LinkedNode ChainCell;
			public double PreviousForceX;
			public double PreviousForceY;
			/// <summary>
			/// Repulsion summed by ComputeRepulsion and read by ComputeForce.
			/// </summary>
			public double DisplacementX;

			public double DisplacementY;
			public double Unused;

			public ForcePoint(double x, double y)
			{
				this.Reset();
				this.PosX = x;
				this.PosY = y;
			}
			
			/// <summary>
			/// Small nonzero force lengths and Y components keep the first cosine in UpdateStep
			/// from dividing by zero.
			/// </summary>
			public virtual void Reset()
			{
				PreviousForceLength = 1.0E-006;
				Weight = 0.1;
				ForceLength = 1.0E-006;
				Unused = DisplacementY = DisplacementX = 0;
				ForceX = ForceY = 0;
				ForceY = 1.0E-006;
				Step = 0;
				PreviousForceX = 0;
				PreviousForceY = 1.0E-006;
			}
		}

		internal class Force
		{
			public double ForceX;
			public double ForceY;
		}

		/// <summary>
		/// Enlarges nodes so its core layout leaves space for routing, then gives each node its
		/// original size again.
		/// </summary>
		private sealed class CoreLayouterAdapter : ICoreLayoutStage
		{
			private ILayoutStage coreLayouter;

			private readonly OrganicEdgeRouter router;

			public bool CanLayout(LayoutGraph graph)
			{
				// With no core layouter, the adapter accepts any graph and PerformLayout does
				// nothing.
				return this.coreLayouter == null || this.coreLayouter.CanLayout(graph);
			}

			public void PerformLayout(LayoutGraph graph)
			{
				ILayoutStage core = this.CoreLayouter;
				if (core != null)
				{
					// Original width and height of each node are stored at 2 * Index and 2 * Index
					// + 1.
					double[] sizes = new double[graph.N * 2];
					INodeCursor nodeCursor = graph.CreateNodeCursor();
					while (nodeCursor.Ok)
					{
						int index = nodeCursor.Node.Index << 1;
						INodeLayout nodeLayout = graph.GetNodeLayout(nodeCursor.Node);
						sizes[index++] = nodeLayout.Width;
						sizes[index] = nodeLayout.Height;
						// Each node becomes a square of its diagonal plus 2.5 * minimalDistance
						// around the same center; a 40 x 30 node with distance 10 becomes 75 x 75.
						double size = System.Math.Sqrt(nodeLayout.Width * nodeLayout.Width + nodeLayout.Height * nodeLayout.Height) + (router.minimalDistance) * 2.5;
						double centerX = nodeLayout.X + nodeLayout.Width * 0.5;
						double centerY = nodeLayout.Y + nodeLayout.Height * 0.5;
						nodeLayout.SetSize(size, size);
						nodeLayout.SetLocation(centerX - size * 0.5, centerY - size * 0.5);
						nodeCursor.Next();
					}
					core.PerformLayout(graph);
					nodeCursor = graph.CreateNodeCursor();
					while (nodeCursor.Ok)
					{
						int index = nodeCursor.Node.Index << 1;
						INodeLayout nodeLayout = graph.GetNodeLayout(nodeCursor.Node);
						double centerX = nodeLayout.X + nodeLayout.Width * 0.5;
						double centerY = nodeLayout.Y + nodeLayout.Height * 0.5;
						// Original sizes are restored around the centers chosen by the core
						// layout.
						nodeLayout.SetSize(sizes[index], sizes[index + 1]);
						nodeLayout.SetLocation(centerX - sizes[index] * 0.5, centerY - sizes[index + 1] * 0.5);
						nodeCursor.Next();
					}
				}
			}
			
			public ILayoutStage CoreLayouter
			{
				get
				{
					return this.coreLayouter;
				}
				set
				{
					this.coreLayouter = value;
				}
			}
			
			internal CoreLayouterAdapter(OrganicEdgeRouter router)
			{
				this.router = router;
			}
		}
	}
}
