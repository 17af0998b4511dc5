/*
 * Reinserts incremental nodes and edges around layer assignment, removes nearly straight bends,
 * reads layout switches from properties, and hides group nodes whose content spans several
 * partition-grid rows. It also defines small comparers and data accessors, plus a factory for
 * zero-size proxy nodes. Both Process methods follow one order: reinsert nodes, reinsert
 * layer-relevant edges whose endpoints are present, assign layers only if nodes changed, then
 * reinsert path edges. As a result, path edges are absent while layers are assigned.
 * EdgeDummyNodeFactory reads the graph's port data once in its constructor and receives its
 * handlers through setters afterwards.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Hierarchic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class GroupedIncrementalLayerer : MultiStageLayouter
	{
		/// <summary>
		/// Puts the nodes and edges of the change set back into the graph so the layerer sees them.
		/// Edges whose endpoints are still hidden stay in their buffers for a later pass.
		/// </summary>
		internal void ProcessIncrementalNodes(IIncrementalLayerer layerer, LayoutGraph graph, ILayerList layers, IItemDataProvider itemData, ChangeSet changes, IDataWriter incrementalNodes, INodeMap virtualNodes)
		{
			// Every buffered node is reinserted and flagged, so the layerer can tell new nodes
			// from nodes that keep their layer.
			IIterator nodeIt = changes.NodeBuffer.GetIterator();
			while (nodeIt.HasNext)
			{
				Node node = (Node) nodeIt.Next();
				graph.ReinsertNode(node);
				incrementalNodes.SetBool(node, true);
			}
			// The index only advances when an edge is kept, because Remove shifts the next entry
			// into the current slot; with [e1, e2], reinserting e1 leaves e2 at index 0.
			int edgeIndex = 0;
			while (edgeIndex < changes.LayerBuffer.Count)
			{
				Edge edge = (Edge) changes.LayerBuffer.Get(edgeIndex);
				// Null entries and edges with a missing endpoint are skipped but stay in the
				// buffer.
				if (edge != null && graph.Contains(edge.Source) && graph.Contains(edge.Target))
				{
					graph.ReinsertEdge(edge);
					changes.LayerBuffer.Remove(edgeIndex);
				}
				else
				{
					edgeIndex++;
				}
			}
			// Layering runs only when nodes were reinserted; reinserted edges alone do not trigger
			// it.
			if (changes.NodeBuffer.Count > 0)
			{
				// Only the constraint layerer receives the map of virtual nodes, and it must
				// receive it before AssignLayers.
				if (layerer is ConstraintIncrementalLayerer)
				{
					((ConstraintIncrementalLayerer) layerer).SetVirtualNodeMap(virtualNodes);
				}
				layerer.AssignLayers(graph, layers, itemData);
			}
			// Path edges are reinserted only after layering, so they have no influence on the
			// assigned layers.
			int pathIndex = 0;
			while (pathIndex < changes.PathBuffer.Count)
			{
				Edge edge = (Edge) changes.PathBuffer.Get(pathIndex);
				if (graph.Contains(edge.Source) && graph.Contains(edge.Target))
				{
					graph.ReinsertEdge(edge);
					changes.PathBuffer.Remove(pathIndex);
				}
				else
				{
					pathIndex++;
				}
			}
		}

		/// <summary>
		/// Same procedure as ProcessIncrementalNodes, restricted to the nodes whose direct parent
		/// is the given group. No virtual node map is passed here.
		/// </summary>
		internal void ProcessGroupedIncrementalNodes(IIncrementalLayerer layerer, LayoutGraph graph, ILayerList layers, IItemDataProvider itemData, ChangeSet changes, IDataWriter incrementalNodes, GroupHierarchy hierarchy, Node group)
		{
			// Nodes of other groups are neither reinserted nor flagged and stay in the buffer for
			// their own group's pass.
			IIterator nodeIt = changes.NodeBuffer.GetIterator();
			while (nodeIt.HasNext)
			{
				Node node = (Node) nodeIt.Next();
				if (hierarchy.GetParent(node) == group)
				{
					graph.ReinsertNode(node);
					incrementalNodes.SetBool(node, true);
				}
			}
			int edgeIndex = 0;
			while (edgeIndex < changes.LayerBuffer.Count)
			{
				Edge edge = (Edge) changes.LayerBuffer.Get(edgeIndex);
				if (edge != null && graph.Contains(edge.Source) && graph.Contains(edge.Target))
				{
					graph.ReinsertEdge(edge);
					changes.LayerBuffer.Remove(edgeIndex);
				}
				else
				{
					edgeIndex++;
				}
			}
			// The test checks the whole buffer, so layers are assigned even if no buffered node
			// belongs to this group.
			if (changes.NodeBuffer.Count > 0)
			{
				layerer.AssignLayers(graph, layers, itemData);
			}
			int pathIndex = 0;
			while (pathIndex < changes.PathBuffer.Count)
			{
				Edge edge = (Edge) changes.PathBuffer.Get(pathIndex);
				if (graph.Contains(edge.Source) && graph.Contains(edge.Target))
				{
					graph.ReinsertEdge(edge);
					changes.PathBuffer.Remove(pathIndex);
				}
				else
				{
					pathIndex++;
				}
			}
		}

		/// <summary>
		/// Removes the bends of every edge that deviate by at most 0.5 from the line through their neighbouring points.
		/// </summary>
		/// <param name="graph">The graph instance to traverse.</param>
		protected virtual void RemoveCollinearBends(LayoutGraph graph)
		{
			// Largest horizontal deviation, in layout units, that still counts as lying on the
			// line.
			const double ZERO_SUBLINE_LENGTH = 0.5;
			IEdgeCursor edgeCursor = graph.CreateEdgeCursor();
			while (edgeCursor.Ok)
			{
				Edge e = edgeCursor.Edge;
				IEdgeLayout layout = graph.GetEdgeLayout(e);
				// Edges without bends are left as they are; with at least one bend the path holds
				// the source point, the bends and the target point.
				if (layout.GetPointCount() > 0)
				{
					// Collects only interior points; the first and last path points are never
					// added here.
					IList keptPoints = new ObjectList(layout.GetPointCount());
					PointPath path = graph.GetPath(e);
					ICursor cursor = path.Cursor();
					Point2D p = (Point2D) cursor.Current;
					cursor.Next();
					double lastX = p.X;
					double lastY = p.Y;
					if (cursor.Ok)
					{
						p = (Point2D) cursor.Current;
						double curX = p.X;
						double curY = p.Y;
						cursor.Next();
						while (cursor.Ok)
						{
							Point2D next = (Point2D) cursor.Current;
							double nextX = next.X;
							double nextY = next.Y;
							// x-coordinate of the line through the neighbouring points at the height of the current point
							double calcX = (lastX - nextX) * (curY - nextY) / (lastY - nextY) + nextX;
							if (Math.Abs(calcX - curX) > ZERO_SUBLINE_LENGTH)
							{
								// the point deviates from the line and is kept
								keptPoints.Add(p);
								// The reference point moves only to kept points, so a run of
								// dropped bends is measured against the last bend that stays.
								lastX = curX;
								lastY = curY;
							}
							p = next;
							curX = nextX;
							curY = nextY;
							cursor.Next();
						}
					}
					// The layout is rewritten only when at least one bend was dropped.
					if (keptPoints.Count < layout.GetPointCount())
					{
						layout.ClearPoints();
						for (int i = 0; i < keptPoints.Count; i++)
						{
							Point2D point = (Point2D) keptPoints.Get(i);
							layout.AddPoint(point.XValue, point.YValue);
						}
					}
				}
				edgeCursor.Next();
			}
		}

		private bool isRecursiveGroupLayererEnabled()
		{
			// The result is true only when the property holds the boolean true; a missing property
			// yields false. The four getters below work the same way.
			return true.Equals(GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.enabled"));
		}

		private bool isRecursiveGroupLayererInterEdgePromotionEnabled()
		{
			return true.Equals(GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.interEdgePromotionEnabled"));
		}

		private bool isHandleGroupNodeEdgesAsEdgesInsideGroups()
		{
			return true.Equals(GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.considerGroupNodeEdges"));
		}

		private bool isRecursiveGroupLayererCompactionEnabled()
		{
			return true.Equals(GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.compactionEnabled"));
		}

		private bool isUseAspectRatioLayerer()
		{
			return true.Equals(GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.useAspectRatioLayerer"));
		}

		internal NodeAlignment GetRecursiveGroupAlignment()
		{
			// The property value is converted to an integer and interpreted as a NodeAlignment
			// value.
			return (NodeAlignment) MathUtils.ToInt32((IConvertible) GetProperty("y.layout.hierarchic.incremental.HierarchicLayouter.RecursiveGroupLayerer.alignment"));
		}

		/// <summary>
		/// Creates the default hints provider on first use and returns the same instance
		/// afterwards.
		/// </summary>
		public virtual IIdentityProvider GetIncrementalHintsProvider()
		{
			if (hintsProvider == null)
			{
				hintsProvider = new DefaultHintsProvider();
			}
			return hintsProvider;
		}

		/// <summary>
		/// Virtual factory method, so subclasses can supply another node order.
		/// </summary>
		public virtual IOrderHistory CreateNodeOrderer(Graph graph)
		{
			return new DefaultNodeOrder(graph);
		}

		/// <summary>
		/// Virtual factory method, so subclasses can supply another assignment strategy.
		/// </summary>
		public virtual IPlacementConstraintFactory CreateLayerAssigner(Graph graph)
		{
			return new ClassicSoftPortAssignment(graph);
		}

		/// <summary>
		/// Hides the group nodes whose descendants lie in different rows of the partition grid.
		/// </summary>
		/// <remarks>
		/// The descendants of such groups are marked in <paramref name="multiRowDescendants"/>,
		/// the cell of every other group node is stored in <paramref name="groupCells"/>.
		/// </remarks>
		private GraphHider HideMultiRowGroups(LayoutGraph graph, PartitionGrid grid, INodeMap multiRowDescendants, INodeMap groupCells)
		{
			// A hider is returned even when nothing is hidden, for example when there is no grid,
			// no grouping data or no cell data.
			GraphHider hider = new GraphHider(graph);
			if (grid != null && GroupHierarchy.HasGroupingData(graph))
			{
				GroupHierarchy hierarchy = new GroupHierarchy(graph);
				IDataAccessor cells = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
				if (cells != null)
				{
					INodeMap multiRowGroups = MapFactory.CreateHashedNodeMap();
					INodeCursor nc = graph.CreateNodeCursor();
					while (nc.Ok)
					{
						Node group = nc.Node;
						if (hierarchy.IsGroupNode(group))
						{
							// The cell of the first descendant that has a cell becomes the
							// reference; descendants without a cell are ignored.
							SpanningCell groupCell = null;
							NodeList descendants = hierarchy.GetDescendants(group);
							INodeCursor dc = descendants.Nodes();
							while (dc.Ok)
							{
								Node child = dc.Node;
								// A descendant already known to span several rows makes its
								// ancestor span several rows as well.
								if (multiRowGroups.GetBool(child))
								{
									multiRowGroups.SetBool(group, true);
									break;
								}
								SpanningCell cell = (SpanningCell) cells.Get(child);
								if (cell != null)
								{
									if (groupCell == null)
									{
										groupCell = cell;
									}
									// Example: descendants in rows 0, 0 and 1 mark the group at
									// the third descendant, and the scan stops there.
									if (groupCell.Row != cell.Row)
									{
										multiRowGroups.SetBool(group, true);
										break;
									}
								}
								dc.Next();
							}
							if (multiRowGroups.GetBool(group))
							{
								INodeCursor descendantCursor = descendants.Nodes();
								while (descendantCursor.Ok)
								{
									Node descendant = descendantCursor.Node;
									multiRowDescendants.SetBool(descendant, true);
									descendantCursor.Next();
								}
							}
							else
							{
								// A group whose descendants have no cell stores null here.
								groupCells.Set(group, groupCell);
							}
						}
						nc.Next();
					}
					// Hiding happens in a second pass, after all groups are classified, so the
					// classification sees the complete hierarchy. Only the group nodes themselves
					// are hidden; their descendants stay in the graph.
					INodeCursor hideCursor = graph.CreateNodeCursor();
					while (hideCursor.Ok)
					{
						Node node = hideCursor.Node;
						if (multiRowGroups.GetBool(node))
						{
							hider.HideNode(node);
						}
						hideCursor.Next();
					}
				}
			}
			return hider;
		}


		internal static readonly string ReversedEdgeGroupPrefix = "HierarchicLayouter.REVERSED_EDGE_GROUP_PREFIX";

		/// <summary>
		/// Orders items by descending integer priority; with priorities 3 and 1 the item with 3
		/// comes first, and equal priorities compare as 0.
		/// </summary>
		private sealed class CriticalEdgeComparer : System.Collections.IComparer
		{
			private IDataAccessor priorities;

			internal CriticalEdgeComparer(IDataAccessor priorities)
			{
				this.priorities = priorities;
			}

			public int Compare(object o1, object o2)
			{
				int i1 = this.priorities.GetInt(o1);
				int i2 = this.priorities.GetInt(o2);
				if (i1 > i2)
					return -1;
				if (i1 < i2)
					return 1;
				return 0;
			}
		}

		private sealed class FallbackDataProvider : DataAccessor
		{
			private readonly IDataAccessor primary;
			private readonly INodeMap fallback;

			public FallbackDataProvider(IDataAccessor primary, INodeMap fallback)
			{
				this.primary = primary;
				this.fallback = fallback;
			}

			public override object Get(object dataHolder)
			{
				// The primary value wins when it is non-null; otherwise the value comes from the
				// node map. A null primary accessor means only the map is used.
				if (primary != null && primary.Get(dataHolder) != null)
					return primary.Get(dataHolder);
				return fallback.Get(dataHolder);
			}
		}

		private sealed class ConditionalDataProvider : DataAccessor
		{
			private readonly INodeMap condition;
			private readonly object noSpecification;
			private readonly IDataAccessor values;

			public ConditionalDataProvider(INodeMap condition, object noSpecification, IDataAccessor values)
			{
				this.condition = condition;
				this.noSpecification = noSpecification;
				this.values = values;
			}

			public override object Get(object dataHolder)
			{
				// Returns the placeholder for flagged items and for items without a value; only
				// unflagged items with a value pass through.
				if (condition.GetBool(dataHolder))
					return noSpecification;
				if (values.Get(dataHolder) == null)
					return noSpecification;
				return values.Get(dataHolder);
			}
		}

		/// <summary>
		/// Sorts items first by row and then by their index. The row comes from the item's cell if
		/// it has one, and otherwise from the rows array at the item's index.
		/// </summary>
		internal class LayerOrderComparer : System.Collections.IComparer
		{
			private IDataAccessor cells;
			private IDataAccessor indices;
			private int[] rows;

			internal LayerOrderComparer(IDataAccessor cells, IDataAccessor indices, int[] rows)
			{
				this.cells = cells;
				this.indices = indices;
				this.rows = rows;
			}

			public virtual int Compare(object o1, object o2)
			{
				int index1 = indices.GetInt(o1);
				int index2 = indices.GetInt(o2);
				SpanningCell cell1 = (SpanningCell) cells.Get(o1);
				SpanningCell cell2 = (SpanningCell) cells.Get(o2);
				int rowIndex1;
				if (cell1 != null)
					rowIndex1 = cell1.Row.Index;
				else
					rowIndex1 = rows[index1];
				int rowIndex2;
				if (cell2 != null)
					rowIndex2 = cell2.Row.Index;
				else
					rowIndex2 = rows[index2];
				// Example: o1 has index 2, no cell and rows[2] = 1, while o2 has a cell in row 0;
				// then o2 sorts first whatever the indices.
				int rc = SortHelper.Compare(rowIndex1, rowIndex2);
				if (rc == 0)
					return SortHelper.Compare(index1, index2);
				return rc;
			}
		}

		private sealed class GroupNodeCollector : GroupLayeringManager.IGroupVisitor
		{
			private readonly Node rootNode;
			private readonly ISet nodes;

			public GroupNodeCollector(Node rootNode, ISet nodes)
			{
				this.rootNode = rootNode;
				this.nodes = nodes;
			}

			/// <summary>
			/// Adds each visited node and its parent, except when there is no parent or the parent
			/// is the root; the set keeps parents that are visited several times once.
			/// </summary>
			public void VisitNode(Node node, Node parentNode)
			{
				if (parentNode != null && parentNode != rootNode)
					nodes.Add(parentNode);
				nodes.Add(node);
			}
		}

		private sealed class GroupIdProvider : DataAccessor
		{
			private readonly GroupHierarchy hierarchy;

			public GroupIdProvider(GroupHierarchy hierarchy)
			{
				this.hierarchy = hierarchy;
			}

			/// <summary>
			/// True only for group nodes that have at least one child node.
			/// </summary>
			public override bool GetBool(object dataHolder)
			{
				Node node = (Node) dataHolder;
				return hierarchy.IsGroupNode(node) && hierarchy.IsNonEmptyGroup(node);
			}
		}

		/// <summary>
		/// Returns a fixed hint for every node or edge, regardless of the argument: incremental
		/// layering and sequencing, and the exact-coordinate placement hints.
		/// </summary>
		private sealed class DefaultHintsProvider : IIdentityProvider
		{
			public DefaultHintsProvider()
			{
			}

			public object GetNodeLayerHint(object forNode)
			{
				return GroupedIncrementalLayerer.HintEntry.LayerIncrementallyHint;
			}

			public object GetNodeSequenceHint(object forNode)
			{
				return GroupedIncrementalLayerer.HintEntry.SequenceIncrementallyHint;
			}

			public object GetEdgeLayerHint(object edge)
			{
				return GroupedIncrementalLayerer.HintEntry.LayerIncrementallyHint;
			}

			public object GetEdgeSequenceHint(object edge)
			{
				return GroupedIncrementalLayerer.HintEntry.SequenceIncrementallyHint;
			}

			public object GetNodeExactCoordinatesHint(object forNode)
			{
				return GroupedIncrementalLayerer.HintEntry.PlaceExactCoordinatesHint;
			}

			public object GetNodeExactLayerHint(object forNodeId)
			{
				return GroupedIncrementalLayerer.HintEntry.PlaceExactLayerCoordinatesHint;
			}

			public object GetNodeExactSequenceHint(object forNodeId)
			{
				return GroupedIncrementalLayerer.HintEntry.PlaceExactSequenceCoordinatesHint;
			}
		}

		internal sealed partial class EdgeDummyNodeFactory : ILayeredItemFactory
		{
			/// <summary>
			/// Creates and removes helper nodes in the layered graph, such as dummy nodes for
			/// edges, label nodes and same-layer proxies. It keeps its per-element data in the
			/// given node and edge maps.
			/// </summary>
			private const double ZeroDistance = 0d;
			private readonly LayoutGraph graph;
			private readonly IItemDataProvider itemData;
			private IReversalStrategy reversalStrategy;
			private readonly ILayerList layers;
			private readonly INodeMap nodeInfoMap;
			private readonly IEdgeMap edgeMap;
			private GroupEdgeRouter portHandler;
			private GroupedSameLayerSupport labelHandler;
			private EdgeDuplicator orderHandler;
			private FlatEdgeHandler edgeHandler;
			private global::LayerAssigner routeHandler;
			private GroupLayeringManager groupHandler;
			private readonly IDataAccessor sourcePortConstraints;
			private readonly IDataAccessor targetPortConstraints;
			private readonly IDataAccessor sourcePortCandidates;
			private readonly IDataAccessor targetPortCandidates;
			private readonly IDataAccessor sourceGroupIds;
			private readonly IDataAccessor targetGroupIds;
			private readonly IDataAccessor auxiliaryData2;
			private readonly IDataAccessor auxiliaryData1;
			private readonly IDataAccessor auxiliaryData3;
			private readonly IDataAccessor auxiliaryData4;
			private readonly IEdgeMap auxiliaryEdgeMap;
			private readonly DataProviderWrapper providerWrapper;
			private readonly DataMap firstCache;
			private readonly DataMap secondCache;
			internal System.Collections.IComparer distanceComparer;
			internal System.Collections.IComparer edgeComparer;

			public EdgeDummyNodeFactory(LayoutGraph graph, ILayerList layers, IItemDataProvider itemData, IReversalStrategy reversalStrategy, INodeMap nodeInfoMap, IEdgeMap edgeMap, IDataAccessor auxiliaryData1, IDataAccessor auxiliaryData2, IDataAccessor auxiliaryData3, IDataAccessor auxiliaryData4, IEdgeMap auxiliaryEdgeMap, DataProviderWrapper providerWrapper)
			{
				this.firstCache = new HashMapping();
				this.secondCache = new HashMapping();
				this.graph = graph;
				this.layers = layers;
				this.itemData = itemData;
				this.reversalStrategy = reversalStrategy;
				this.edgeMap = edgeMap;
				this.nodeInfoMap = nodeInfoMap;
				// The port constraint, port candidate and group id providers are looked up once
				// here; providers registered on the graph later are not seen by this instance.
				this.sourcePortConstraints = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
				this.targetPortConstraints = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
				this.sourcePortCandidates = graph.GetDataProvider(PortCandidate.SourcePcListDpKey);
				this.targetPortCandidates = graph.GetDataProvider(PortCandidate.TargetPcListDpKey);
				this.sourceGroupIds = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
				this.targetGroupIds = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdDpKey);
				this.auxiliaryData4 = auxiliaryData4;
				this.auxiliaryData1 = auxiliaryData1;
				this.auxiliaryData2 = auxiliaryData2;
				this.auxiliaryData3 = auxiliaryData3;
				this.auxiliaryEdgeMap = auxiliaryEdgeMap;
				this.providerWrapper = providerWrapper;
			}

			/// <summary>
			/// The handler setters are not called by the constructor and leave the fields null
			/// until used.
			/// </summary>
			internal void SetPortHandler(GroupEdgeRouter handler)
			{
				portHandler = handler;
			}

			internal void SetLabelHandler(GroupedSameLayerSupport handler)
			{
				labelHandler = handler;
			}

			internal void SetGroupHandler(GroupLayeringManager handler)
			{
				groupHandler = handler;
			}

			internal void SetEdgeHandler(FlatEdgeHandler handler)
			{
				edgeHandler = handler;
			}

			internal void SetRouteHandler(global::LayerAssigner handler)
			{
				routeHandler = handler;
			}

			internal void SetOrderHandler(EdgeDuplicator handler)
			{
				orderHandler = handler;
			}

			public Node CreateNode(object data)
			{
				// Creating a node from plain data is not supported by this factory.
				throw new NotSupportedException();
			}

			public Node CreateDummyNodeForEdge(ILayer layer, Edge edge)
			{
				// The new dummy node is passed through RemoveDummyNode before it is returned.
				Node dummy = CreateDummyNode(layer, edge);
				RemoveDummyNode(dummy);
				return dummy;
			}

			public void RemoveDummyNode(Node dummyNode)
			{
				WrapNodeProxy(dummyNode);
			}

			public void RemoveLabelNode(Node labelNode)
			{
				// Only label proxies are changed: the map entry is replaced by the wrapped label's
				// info, and any other node data is left alone.
				INodeInfo info = itemData.GetNodeData(labelNode);
				if (info is LabelProxy)
				{
					info = ((LabelProxy) info).GetLabel();
					nodeInfoMap.Set(labelNode, info);
				}
			}

			public Node CreateProxy(ILayer layer, Node forNode, Edge sameLayer)
			{
				return CreateProxy(layer, forNode, sameLayer, null);
			}

			/// <summary>
			/// The proxy is a zero-size node centered on the port of the same-layer edge at
			/// forNode's end. A node that is not the edge's source is treated as its target. The
			/// proxy is added to the given layer.
			/// </summary>
			public Node CreateProxy(ILayer layer, Node forNode, Edge sameLayer, LaneKey sld)
			{
				Node proxy = graph.CreateNode();
				graph.SetSize(proxy, 0d, 0d);
				bool atSource = forNode == sameLayer.Source;
				Point2D port = atSource ? graph.GetAbsoluteSourcePoint(sameLayer) : graph.GetAbsoluteTargetPoint(sameLayer);
				graph.SetCenter(proxy, port.XValue, port.YValue);
				CreateTargetNodeInfo(proxy, atSource ? sameLayer.Source : sameLayer.Target, sameLayer, sld);
				layer.Add(proxy);
				return proxy;
			}

			public void RemoveProxy(Node proxyNode)
			{
				// The layer, node and edge are read from the proxy's info before the proxy is
				// removed from its layer and the graph.
				INodeInfo info = itemData.GetNodeData(proxyNode);
				ILayer layer = layers.GetRow(info.Layer);
				Node node = info.AssociatedNode;
				Edge edge = info.AssociatedEdge;
				IEdgeLayout edgeLayout = graph.GetLayout(edge);
				if (edge.Source == node)
				{
					// To prepend a bend, one point is appended and every point is shifted up by
					// one; [a,b] becomes [a,b,x], then [a,a,b], and finally [new,a,b].
					edgeLayout.AddPoint(0d, 0d);
					for (int i = edgeLayout.GetPointCount() - 1; i >= 1; i--)
					{
						Point2D previous = edgeLayout.GetPoint(i - 1);
						edgeLayout.SetPoint(i, previous.XValue, previous.YValue);
					}
					// The new first bend lies at the proxy's x-coordinate and the y-coordinate of
					// the source port.
					edgeLayout.SetPoint(0, graph.GetCenterX(proxyNode), graph.GetAbsoluteSourcePoint(edge).Y);
				}
				else
				{
					// At the target end the bend is appended as the last point, at the proxy's
					// x-coordinate and the y-coordinate of the target port.
					edgeLayout.AddPoint(graph.GetCenterX(proxyNode), graph.GetAbsoluteTargetPoint(edge).Y);
				}
				layer.Remove(proxyNode);
				graph.RemoveNode(proxyNode);
			}
		}
	}
}
