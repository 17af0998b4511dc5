/*
 * Builds and tears down the helper nodes, edges and per-item data that the grouped layering step
 * puts into the layout graph. EdgeDummyNodeFactory splits edges at zero-size dummy nodes, adds
 * proxy nodes where edges meet group nodes, and rebuilds the original edges and their bends
 * afterwards. Its methods register each new node's info in nodeInfoMap and each new edge's data in
 * edgeMap. They read existing data through itemData, so wrappers are built around data that was
 * already present. ProxyBase and its subclasses are the node-info objects stored in nodeInfoMap.
 * DelegatingEdgeInfo re-labels an edge's existing data as a direct same-layer edge.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class GroupedIncrementalLayerer : MultiStageLayouter
	{
		internal sealed partial class EdgeDummyNodeFactory : ILayeredItemFactory
		{
			/// <summary>
			/// Registers a fresh source or target group proxy for the node and replaces any info
			/// already mapped to it.
			/// </summary>
			public INodeInfo GetGroupInfo(Node node, object groupId, bool source)
			{
				INodeInfo nodeInfo;
				if (source)
				{
					nodeInfo = new SourceGroupProxy(node, groupId, null);
				}
				else
				{
					nodeInfo = new TargetGroupProxy(node, groupId, null);
				}
				this.nodeInfoMap.Set(node, nodeInfo);
				return nodeInfo;
			}

			/// <summary>
			/// The new info is a SameLayerCenterProxy for the edge, with the lane context of the
			/// edge's source node taken from itemData. It is keyed under the given node, not under
			/// the edge.
			/// </summary>
			public INodeInfo CreateSourceProxy(Node node, Edge edge)
			{
				INodeInfo nodeInfo = new SameLayerCenterProxy(edge, this.itemData.GetNodeData(edge.Source).Context);
				this.nodeInfoMap.Set(node, nodeInfo);
				return nodeInfo;
			}

			/// <summary>
			/// Wraps whatever info is currently registered for the node in a LabelProxy and stores
			/// the wrapper in its place. Calling this twice nests two wrappers.
			/// </summary>
			public INodeInfo WrapNodeProxy(Node node)
			{
				INodeInfo nodeInfo = new LabelProxy(node, (INodeInfo)this.nodeInfoMap.Get(node));
				this.nodeInfoMap.Set(node, nodeInfo);
				return nodeInfo;
			}

			/// <summary>
			/// A plain new edge gets a BorderEdgeWrapper rather than data derived from an existing
			/// edge.
			/// </summary>
			public Edge CreateEdge(Node source, Node target)
			{
				Edge edge = this.graph.CreateEdge(source, target);
				IEdgeData edgeData = new BorderEdgeWrapper();
				this.edgeMap.Set(edge, edgeData);
				return edge;
			}

			/// <summary>
			/// Picks a lane key for the new group-side node from the opposite node, then clamps it
			/// into the group's range. Registered node info is checked first, then auxiliaryData3.
			/// </summary>
			public Node CreateGroupedEdgeNode(Node groupNode, object groupId, ILayer layer, Edge e)
			{
				Node opposite = e.GetOpposite(groupNode);
				LaneKey laneKey = null;
				if (this.nodeInfoMap.Get(opposite) is INodeInfo)
				{
					laneKey = ((INodeInfo)this.nodeInfoMap.Get(opposite)).Context;
				}
				else if (this.auxiliaryData3.Get(opposite) is LaneKey)
				{
					laneKey = (LaneKey)this.auxiliaryData3.Get(opposite);
				}
				LaneKey topKey = this.groupHandler.GetGroupTopData(groupNode);
				LaneKey bottomKey = this.groupHandler.GetGroupBottomData(groupNode);
				// With ranks top=2 and bottom=5: an opposite key of 7 becomes 5, 1 becomes 2, none
				// becomes 2, and 3 stays 3. If the group lacks either bound, the key is null.
				if (topKey == null || bottomKey == null)
				{
					laneKey = null;
				}
				else if (laneKey == null)
				{
					laneKey = topKey;
				}
				else
				{
					// The top bound is applied before the bottom bound, so if top compares above
					// bottom, the bottom key is kept.
					if (topKey.CompareTo(laneKey) > 0)
					{
						laneKey = topKey;
					}
					if (bottomKey.CompareTo(laneKey) < 0)
					{
						laneKey = bottomKey;
					}
				}
				// The node has zero size. Its EdgeAtGroupProxy records the group node as owner,
				// the layer and the edge it stands for.
				Node node = this.graph.CreateNode();
				this.graph.SetSize(node, 0.0, 0.0);
				INodeInfo nodeInfo = new EdgeAtGroupProxy(laneKey, groupNode, layer, e);
				this.nodeInfoMap.Set(node, nodeInfo);
				layer.Add(node);
				return node;
			}

			/// <summary>
			/// Keeps the old edge's direction. sourceEnd wins over targetEnd when both are set. The
			/// matching end offset is copied so the new piece attaches where the old end did. With
			/// neither flag set, both ends are interior.
			/// </summary>
			public Edge ReconnectEdge(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd)
			{
				Edge edge = this.graph.CreateEdge(newSource, newTarget);
				IEdgeData edgeData;
				IEdgeData oldEdgeData = this.itemData.GetEdgeData(oldEdge);
				if (sourceEnd)
				{
					edgeData = new SourceEndWrapper(oldEdge, oldEdgeData);
					this.graph.SetSourcePoint(edge, this.graph.GetSourcePoint(oldEdge));
				}
				else if (targetEnd)
				{
					edgeData = new TargetSideWrapper(oldEdge, oldEdgeData);
					this.graph.SetTargetPoint(edge, this.graph.GetTargetPoint(oldEdge));
				}
				else
				{
					edgeData = new EdgeEndWrapper(oldEdge, oldEdgeData);
				}
				this.edgeMap.Set(edge, edgeData);
				return edge;
			}

			/// <summary>
			/// Used when the new edge runs opposite to the old one. The new source takes the old
			/// target offset and the new target takes the old source offset, so the wrapper kinds
			/// swap sides as well.
			/// </summary>
			public Edge RedirectEdge(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd)
			{
				Edge edge = this.graph.CreateEdge(newSource, newTarget);
				IEdgeData edgeData;
				IEdgeData oldEdgeData = this.itemData.GetEdgeData(oldEdge);
				if (sourceEnd)
				{
					edgeData = new TargetEndWrapper(oldEdge, oldEdgeData);
					this.graph.SetSourcePoint(edge, this.graph.GetTargetPoint(oldEdge));
				}
				else if (targetEnd)
				{
					edgeData = new SourceSideWrapper(oldEdge, oldEdgeData);
					this.graph.SetTargetPoint(edge, this.graph.GetSourcePoint(oldEdge));
				}
				else
				{
					// Unlike in ReconnectEdge, the interior piece's wrapper is explicitly enabled
					// here.
					EdgeEndWrapper edgeEndWrapper = new EdgeEndWrapper(oldEdge, oldEdgeData);
					edgeEndWrapper.SetEnabled(true);
					edgeData = edgeEndWrapper;
				}
				this.edgeMap.Set(edge, edgeData);
				return edge;
			}

			/// <summary>
			/// Both end nodes must already have node info, because their group ids are read from
			/// it. A null representative leaves the settings null.
			/// </summary>
			public Edge CreateMergedEdge(Node gn1, Node gn2, Edge representative)
			{
				Edge edge = this.graph.CreateEdge(gn1, gn2);
				INodeInfo sourceInfo = (INodeInfo)this.nodeInfoMap.Get(gn1);
				INodeInfo targetInfo = (INodeInfo)this.nodeInfoMap.Get(gn2);
				object sourceGroupId = sourceInfo.GroupId;
				object targetGroupId = targetInfo.GroupId;
				Edge representativeEdge = representative;
				HierarchicIncrementalSettings settings;
				if (representative != null)
				{
					settings = this.itemData.GetEdgeData(representative).Layers;
				}
				else
				{
					settings = null;
				}
				IEdgeData edgeData = new GroupNodeConnectorWrapper(sourceGroupId, targetGroupId, representativeEdge, settings);
				this.edgeMap.Set(edge, edgeData);
				return edge;
			}

			/// <summary>
			/// Asks each endpoint's cell holder for a cell for the edge; for an EdgeAtGroupProxy
			/// this appends the edge to its cell list. The edge is then added as a same-layer edge
			/// to the row of the target holder's layer.
			/// </summary>
			public void ReleaseEdgeInfo(Edge edge)
			{
				IEdgeCellHolder cellHolder = (IEdgeCellHolder)this.nodeInfoMap.Get(edge.Source);
				cellHolder.GetEdgeCell(edge);
				cellHolder = (IEdgeCellHolder)this.nodeInfoMap.Get(edge.Target);
				cellHolder.GetEdgeCell(edge);
				this.layers.GetRow(cellHolder.Layer).AddSameLayerEdge(edge);
			}

			/// <summary>
			/// Inserts a zero-size node between toProxy and the edge. The new proxyEdge links
			/// toProxy to that node and takes over the end offset. The original edge is moved onto
			/// the new node with its offset reset to the origin.
			/// </summary>
			public Edge CreateProxyEdge(ILayer layer, Edge edge, Node toProxy)
			{
				bool atSource = edge.Source == toProxy;
				Node node = this.graph.CreateNode();
				this.graph.SetSize(node, 0.0, 0.0);
				Edge proxyEdge;
				IEdgeData edgeData;
				if (atSource)
				{
					proxyEdge = this.graph.CreateEdge(toProxy, node);
					this.graph.SetSourcePoint(proxyEdge, this.graph.GetSourcePoint(edge));
					this.graph.SetSourcePoint(edge, Point2D.Origin);
					this.graph.ChangeEdge(edge, node, edge.Target);
					// The proxy edge's data wraps the original edge, so later stages still see
					// which edge and end it came from.
					edgeData = new SourceEndWrapper(edge, this.itemData.GetEdgeData(edge));
				}
				else
				{
					proxyEdge = this.graph.CreateEdge(node, toProxy);
					this.graph.SetTargetPoint(proxyEdge, this.graph.GetTargetPoint(edge));
					this.graph.SetTargetPoint(edge, Point2D.Origin);
					this.graph.ChangeEdge(edge, edge.Source, node);
					edgeData = new TargetSideWrapper(edge, this.itemData.GetEdgeData(edge));
				}
				// The node info is registered before the node joins the layer.
				this.edgeMap.Set(proxyEdge, edgeData);
				this.CreateEndpointNodeInfo(atSource, node, edge, toProxy, proxyEdge);
				layer.Add(node);
				return proxyEdge;
			}

			/// <summary>
			/// Merges a split piece back into its neighbour at the dummy node and returns the
			/// surviving edge. The branch depends on whether the dummy is this edge's target or its
			/// source.
			/// </summary>
			public Edge GetOriginalEdge(Edge edge)
			{
				IEdgeLayout edgeLayout = this.graph.GetEdgeLayout(edge);
				IEdgeData edgeData = this.itemData.GetEdgeData(edge);
				bool dummyIsTarget = edgeData.AssociatedEdge.Source == edge.Target;
				if (dummyIsTarget)
				{
					Node dummy = edge.Target;
					Node source = edge.Source;
					IEdgeLayout nextLayout = this.graph.GetEdgeLayout(dummy.FirstOutEdge);
					Point2D targetPoint = this.graph.GetAbsoluteTargetPoint(edge);
					// The dummy's position becomes an extra bend, so the merged route still passes
					// through it.
					edgeLayout.AddPoint(targetPoint.XValue, targetPoint.YValue);
					this.graph.SetSourcePoint(dummy.FirstOutEdge, this.graph.GetSourcePoint(edge));
					// Makes room at the front of the next edge's bend list. Example: 2 bends here
					// and 3 there gives 5 slots.
					for (int i = 0; i < edgeLayout.GetPointCount(); i++)
					{
						nextLayout.AddPoint(0.0, 0.0);
					}
					// Shifts the existing bends to the back, walking from the end so that none is
					// overwritten before it is read: slot 4 gets 2, slot 3 gets 1, slot 2 gets 0.
					for (int i = nextLayout.GetPointCount() - 1; i >= edgeLayout.GetPointCount(); i--)
					{
						Point2D point = nextLayout.GetPoint(i - edgeLayout.GetPointCount());
						nextLayout.SetPoint(i, point.XValue, point.YValue);
					}
					// This edge's bends then fill the front slots, so the merged order runs from
					// the source to the dummy to the target.
					for (int i = 0; i < edgeLayout.GetPointCount(); i++)
					{
						Point2D point = edgeLayout.GetPoint(i);
						nextLayout.SetPoint(i, point.XValue, point.YValue);
					}
					edge = dummy.FirstOutEdge;
					// The next edge now starts at the original source. Removing the dummy also
					// removes the piece that led into it.
					this.graph.ChangeEdge(edge, source, edge.Target);
					this.graph.RemoveNode(dummy);
				}
				else
				{
					Node dummy = edge.Source;
					Node target = edge.Target;
					IEdgeLayout previousLayout = this.graph.GetEdgeLayout(dummy.FirstInEdge);
					Point2D sourcePoint = this.graph.GetAbsoluteSourcePoint(edge);
					// Mirror case: the previous edge gets the dummy's position and then this
					// edge's bends appended, followed by this edge's target offset.
					previousLayout.AddPoint(sourcePoint.XValue, sourcePoint.YValue);
					this.graph.SetTargetPoint(dummy.FirstInEdge, this.graph.GetTargetPoint(edge));
					for (int i = 0; i < edgeLayout.GetPointCount(); i++)
					{
						Point2D point = edgeLayout.GetPoint(i);
						previousLayout.AddPoint(point.XValue, point.YValue);
					}
					edge = dummy.FirstInEdge;
					this.graph.ChangeEdge(edge, edge.Source, target);
					this.graph.RemoveNode(dummy);
				}
				return edge;
			}

			/// <summary>
			/// Splits the edge at a new zero-size node into a source half and a target half. Labels
			/// whose placement is at the target go to the target half, and all others go to the
			/// source half.
			/// </summary>
			public Node CreateEdgeDummy(ILayer layer, Edge edge)
			{
				Node node = this.graph.CreateNode();
				this.graph.SetSize(node, 0.0, 0.0);
				ObjectList sourceLabels = new ObjectList();
				ObjectList targetLabels = new ObjectList();
				if (this.providerWrapper != null)
				{
					LabelLayoutInfo[] labels = (LabelLayoutInfo[])this.providerWrapper.Get(edge);
					if (labels != null)
					{
						for (int i = 0; i < labels.Length; i++)
						{
							LabelLayoutInfo label = labels[i];
							EdgeLabelPlacement placement = label.Placement;
							if (placement.IsAtTarget)
							{
								targetLabels.Add(label);
							}
							else
							{
								sourceLabels.Add(label);
							}
						}
					}
				}
				// Both halves are created and take the original's end offsets and data before the
				// original is removed, because both read from it.
				Edge sourceEdge = this.graph.CreateEdge(edge.Source, node);
				this.graph.SetSourcePoint(sourceEdge, this.graph.GetSourcePoint(edge));
				IEdgeData edgeData = new SourceEndWrapper(edge, this.itemData.GetEdgeData(edge));
				if (this.auxiliaryEdgeMap != null)
				{
					// The label arrays are sized exactly to their counts. They are stored only
					// when an auxiliary edge map exists.
					this.auxiliaryEdgeMap.Set(sourceEdge, sourceLabels.ToArray(new LabelLayoutInfo[sourceLabels.Count]));
				}
				this.edgeMap.Set(sourceEdge, edgeData);
				Edge targetEdge = this.graph.CreateEdge(node, edge.Target);
				this.graph.SetTargetPoint(targetEdge, this.graph.GetTargetPoint(edge));
				edgeData = new TargetSideWrapper(edge, this.itemData.GetEdgeData(edge));
				if (this.auxiliaryEdgeMap != null)
				{
					this.auxiliaryEdgeMap.Set(targetEdge, targetLabels.ToArray(new LabelLayoutInfo[targetLabels.Count]));
				}
				this.edgeMap.Set(targetEdge, edgeData);
				// The dummy's info is registered through CreateSourceProxy, which gives it the
				// lane context of the edge's source.
				this.CreateSourceProxy(node, edge);
				layer.Add(node);
				this.graph.RemoveEdge(edge);
				return node;
			}

			/// <summary>
			/// Undoes a dummy split: the original edge associated with the dummy's info is
			/// reinserted and its route is rebuilt from the two halves.
			/// </summary>
			public Edge GetProxyEdge(Node node)
			{
				INodeInfo nodeInfo = this.itemData.GetNodeData(node);
				Edge originalEdge = nodeInfo.AssociatedEdge;
				// An endpoint that was taken out of the graph is put back at the center of the
				// node on the matching side of the dummy.
				if (originalEdge.Source.Graph == null)
				{
					this.graph.ReinsertNode(originalEdge.Source);
					this.graph.SetCenter(originalEdge.Source, this.graph.GetCenter(node.FirstInEdge.Source));
				}
				if (originalEdge.Target.Graph == null)
				{
					this.graph.ReinsertNode(originalEdge.Target);
					this.graph.SetCenter(originalEdge.Target, this.graph.GetCenter(node.FirstOutEdge.Target));
				}
				this.graph.ReinsertEdge(originalEdge);
				IEdgeLayout originalLayout = this.graph.GetEdgeLayout(originalEdge);
				// The rebuilt route is the incoming half's bends, then the dummy's center, then
				// the outgoing half's bends. The outer end offsets come from the halves.
				originalLayout.ClearPoints();
				Edge currentEdge = node.FirstInEdge;
				this.graph.SetSourcePoint(originalEdge, this.graph.GetSourcePoint(currentEdge));
				IEdgeLayout currentLayout = this.graph.GetEdgeLayout(currentEdge);
				for (int i = 0; i < currentLayout.GetPointCount(); i++)
				{
					Point2D point = currentLayout.GetPoint(i);
					originalLayout.AddPoint(point.XValue, point.YValue);
				}
				Point2D center = this.graph.GetCenter(node);
				originalLayout.AddPoint(center.XValue, center.YValue);
				currentEdge = node.FirstOutEdge;
				currentLayout = this.graph.GetEdgeLayout(currentEdge);
				for (int i = 0; i < currentLayout.GetPointCount(); i++)
				{
					Point2D point = currentLayout.GetPoint(i);
					originalLayout.AddPoint(point.XValue, point.YValue);
				}
				this.graph.SetTargetPoint(originalEdge, this.graph.GetTargetPoint(currentEdge));
				// Removing the dummy also removes both split halves. The returned edge is the
				// reinserted original edge.
				this.graph.RemoveNode(node);
				return originalEdge;
			}

			/// <summary>
			/// Edge data derived from EdgeEndBase builds its own replacement with the constraint at
			/// the requested end. Other data is replaced by a new state object as shown below.
			/// </summary>
			public IEdgeData SetPortConstraint(Edge edge, bool source, PortConstraint pc)
			{
				IEdgeData edgeData = (IEdgeData)this.edgeMap.Get(edge);
				if (edgeData is EdgeEndBase)
				{
					edgeData = ((EdgeEndBase)edgeData).WithPortConstraint(source, pc);
				}
				else
				{
					System.Console.Error.WriteLine("warning : unidentified edge type " + edgeData + " for " + edge);
					if (edgeData != null)
					{
						// The existing data keeps its constraint at the other end; pc replaces the
						// constraint at the requested end.
						edgeData = new FlippedEdgeState(edge, edgeData.Layers, edgeData.SourceGroup, edgeData.TargetGroup, source ? pc : edgeData.Spc, edgeData.SourceCandidates, source ? edgeData.Tpc : pc, edgeData.TargetCandidates);
					}
					else if (this.auxiliaryData2 != null && this.auxiliaryData2.Get(edge) is HierarchicIncrementalSettings)
					{
						// With no edge data, the settings from auxiliaryData2 are used if present,
						// and otherwise default settings. Only the requested end gets a
						// constraint, and both candidate sets are null.
						edgeData = new EdgePortState(edge, (HierarchicIncrementalSettings)this.auxiliaryData2.Get(edge), source ? pc : null, null, source ? null : pc, null);
					}
					else
					{
						edgeData = new EdgePortState(edge, new HierarchicIncrementalSettings(), source ? pc : null, null, source ? null : pc, null);
					}
				}
				this.edgeMap.Set(edge, edgeData);
				return edgeData;
			}

			/// <summary>
			/// Replaces the edge's data with a copy that differs only in its source and target
			/// group ids. The edge must already have data in edgeMap.
			/// </summary>
			public IEdgeData SetEdgeGroups(Edge edge, object sgId, object tgId)
			{
				IEdgeData edgeData = (IEdgeData)this.edgeMap.Get(edge);
				IEdgeData newEdgeData = new FlippedEdgeState(edge, edgeData.Layers, sgId, tgId, edgeData.Spc, edgeData.SourceCandidates, edgeData.Tpc, edgeData.TargetCandidates);
				this.edgeMap.Set(edge, newEdgeData);
				return newEdgeData;
			}

			/// <summary>
			/// The node is placed with its top-left at the rectangle's corner. Its bend info is
			/// built from that same corner and the given edges.
			/// </summary>
			public Node CreateSizedNode(ILayer layer, zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double size, Edge[] edges)
			{
				Node node = this.graph.CreateNode();
				this.graph.SetSize(node, size.width, size.height);
				this.graph.SetTopLeft(node, size.x, size.y);
				this.CreateBendNodeInfo(node, size.x, size.y, edges);
				layer.Add(node);
				return node;
			}

			/// <summary>
			/// Moves the bends of every bundled edge by the distance the node has moved since its
			/// stored extent and offset. Example: stored extent 10 and X now 25 give dx 15, so a
			/// bend at x=40 moves to 55. The node is then removed from its layer and from the
			/// graph.
			/// </summary>
			public void RemoveDistanceNode(Node distanceNode)
			{
				EdgeBundle edgeBundle = (EdgeBundle)this.nodeInfoMap.Get(distanceNode);
				ILayer layer = this.layers.GetRow(edgeBundle.Layer);
				INodeLayout nodeLayout = this.graph.GetNodeLayout(distanceNode);
				double dx = nodeLayout.X - edgeBundle.extent;
				double dy = nodeLayout.Y - edgeBundle.offset;
				for (int i = 0; i < edgeBundle.edges.Length; i++)
				{
					Edge edge = edgeBundle.edges[i];
					IEdgeLayout edgeLayout = this.graph.GetEdgeLayout(edge);
					for (int j = 0; j < edgeLayout.GetPointCount(); j++)
					{
						Point2D point = edgeLayout.GetPoint(j);
						edgeLayout.SetPoint(j, point.XValue + dx, point.YValue + dy);
					}
				}
				layer.Remove(distanceNode);
				this.graph.RemoveNode(distanceNode);
			}

			/// <summary>
			/// The edge's data must be an EdgeEndBase. It stays in place but is wrapped so that its
			/// type reads as a direct same-layer edge.
			/// </summary>
			public void RemoveSameLayerEdge(Edge sameLayerEdge)
			{
				EdgeEndBase edgeData = (EdgeEndBase)this.edgeMap.Get(sameLayerEdge);
				edgeData = new DelegatingEdgeInfo(edgeData);
				this.edgeMap.Set(sameLayerEdge, edgeData);
			}
		}

		/// <summary>
		/// Base node info for proxy nodes. Most members return null, 0 or None, or throw
		/// NotSupportedException, until a subclass overrides them.
		/// </summary>
		internal abstract class ProxyBase : GroupedIncrementalLayerer.IEdgeCellHolder
		{
			/// <summary>
			/// Set through SetLayerConstraints. Reading Layer before that dereferences a null
			/// layer.
			/// </summary>
			internal ILayer layer;

			internal int position;

			internal readonly HierarchicLayoutSettings config;

			/// <summary>
			/// Returned by Context and replaced by AddNodeConstraint.
			/// </summary>
			internal LaneKey groupInfo;

			/// <summary>
			/// Set by AddNode. GroupNode and ProxyNode both return it.
			/// </summary>
			internal Node proxyNode;

			public abstract NodeKind Type
			{
				get;
			}

			internal ProxyBase(HierarchicLayoutSettings config, LaneKey groupInfo)
			{
				this.config = config;
				this.groupInfo = groupInfo;
			}

			public virtual GroupedIncrementalLayerer.HintEntry Alignment
			{
				get
				{
					return GroupedIncrementalLayerer.HintEntry.None;
				}
			}

			public LaneKey Context
			{
				get
				{
					return this.groupInfo;
				}
			}

			public HierarchicLayoutSettings Owner
			{
				get
				{
					return this.config;
				}
			}

			public virtual Edge AssociatedEdge
			{
				get
				{
					throw new System.NotSupportedException();
				}
			}

			public virtual Node AssociatedNode
			{
				get
				{
					throw new System.NotSupportedException();
				}
			}

			public virtual int Layer
			{
				get
				{
					return this.layer.Index;
				}
			}

			/// <summary>The group node given to AddNode.</summary>
			public virtual Node GroupNode
			{
				get
				{
					return this.proxyNode;
				}
			}

			public virtual Node ParentGroupNode
			{
				get
				{
					return null;
				}
			}

			public virtual int Position
			{
				get
				{
					return this.position;
				}
			}

			public virtual void SetLayerConstraints(ILayer layer)
			{
				this.layer = layer;
			}

			public virtual void InsertLayer(int position)
			{
				this.position = position;
			}

			public virtual ILayerList GroupLayers
			{
				get
				{
					return null;
				}
			}

			public virtual object GroupId
			{
				get
				{
					return null;
				}
			}

			public virtual Node ProxyNode
			{
				get
				{
					return this.proxyNode;
				}
			}

			/// <summary>
			/// Stores the node as the proxy's node and replaces any earlier one.
			/// </summary>
			public virtual void AddNode(Node node)
			{
				this.proxyNode = node;
			}

			public virtual LinkedNode FirstSameLayerEdgeCell
			{
				get
				{
					return null;
				}
			}

			public virtual LinkedNode GetEdgeCell(Edge edge)
			{
				throw new System.NotSupportedException();
			}

			public virtual void RemoveCell(LinkedNode cell)
			{
				throw new System.NotSupportedException();
			}

			public virtual int CellCount()
			{
				return 0;
			}

			public virtual PiecewiseLinearFunction FindSideBounds(int side)
			{
				return null;
			}

			public virtual PiecewiseLinearFunction GetSideBounds(int side, NodeLayout nl)
			{
				throw new System.NotSupportedException();
			}

			public virtual void AddNodeConstraint(LaneKey groupInfo)
			{
				this.groupInfo = groupInfo;
			}
		}

		/// <summary>
		/// Proxy for a node where an edge meets a group. It holds a lazily created list of
		/// same-layer edge cells.
		/// </summary>
		internal class EdgeAtGroupProxy : GroupedIncrementalLayerer.ProxyBase
		{
			/// <summary>
			/// Null whenever the list is empty, so readers must check for null. RemoveCell expects
			/// the list to exist.
			/// </summary>
			internal DoublyLinkedList edgeCells;

			private readonly Node ownerNode;

			private readonly Edge representedEdge;

			public override LinkedNode FirstSameLayerEdgeCell
			{
				get
				{
					if (this.edgeCells == null)
					{
						return null;
					}
					return this.edgeCells.FirstCell;
				}
			}

			public override LinkedNode GetEdgeCell(Edge edge)
			{
				if (this.edgeCells == null)
				{
					this.edgeCells = new DoublyLinkedList();
				}
				return this.edgeCells.AddLast(edge);
			}

			/// <summary>
			/// Dropping the list when it empties keeps FirstSameLayerEdgeCell and CellCount on
			/// their null path.
			/// </summary>
			public override void RemoveCell(LinkedNode cell)
			{
				this.edgeCells.RemoveCell(cell);
				if (this.edgeCells.Empty)
				{
					this.edgeCells = null;
				}
			}

			public override int CellCount()
			{
				if (this.edgeCells == null)
				{
					return 0;
				}
				return this.edgeCells.Count;
			}

			/// <summary>
			/// Passes a null config, so Owner returns null. Registering the owner through AddNode
			/// makes GroupNode, ProxyNode and AssociatedNode all return the group node.
			/// </summary>
			internal EdgeAtGroupProxy(LaneKey groupInfo, Node ownerNode, ILayer layer, Edge edge) : base(null, groupInfo)
			{
				this.ownerNode = ownerNode;
				this.representedEdge = edge;
				this.AddNode(ownerNode);
				this.SetLayerConstraints(layer);
			}

			public override Edge AssociatedEdge
			{
				get
				{
					return this.representedEdge;
				}
			}

			public override Node AssociatedNode
			{
				get
				{
					return this.ownerNode;
				}
			}

			public override NodeKind Type
			{
				get
				{
					return NodeKind.ProxyForEdgeAtGroup;
				}
			}
		}

		/// <summary>
		/// Forwards every member to the wrapped edge data except Type, which always reports a
		/// direct same-layer edge.
		/// </summary>
		internal class DelegatingEdgeInfo : GroupedIncrementalLayerer.EdgeEndBase
		{
			private GroupedIncrementalLayerer.EdgeEndBase wrapped;

			internal DelegatingEdgeInfo(GroupedIncrementalLayerer.EdgeEndBase wrapped)
			{
				this.wrapped = wrapped;
			}

			public virtual HierarchicIncrementalSettings Layers
			{
				get
				{
					return this.wrapped.Layers;
				}
			}

			public virtual Edge AssociatedEdge
			{
				get
				{
					return this.wrapped.AssociatedEdge;
				}
			}

			public virtual Node AssociatedNode
			{
				get
				{
					return this.wrapped.AssociatedNode;
				}
			}

			public virtual object Group
			{
				get
				{
					return this.wrapped.Group;
				}
			}

			public virtual PortConstraint Spc
			{
				get
				{
					return this.wrapped.Spc;
				}
			}

			public virtual zaldaNia.jalsaTro.Util.ICollection SourceCandidates
			{
				get
				{
					return this.wrapped.SourceCandidates;
				}
			}

			public virtual object SourceGroup
			{
				get
				{
					return this.wrapped.SourceGroup;
				}
			}

			public virtual PortConstraint Tpc
			{
				get
				{
					return this.wrapped.Tpc;
				}
			}

			public virtual zaldaNia.jalsaTro.Util.ICollection TargetCandidates
			{
				get
				{
					return this.wrapped.TargetCandidates;
				}
			}

			public virtual object TargetGroup
			{
				get
				{
					return this.wrapped.TargetGroup;
				}
			}

			public virtual EdgeKind Type
			{
				get
				{
					return EdgeKind.DirectSameLayerEdge;
				}
			}

			public virtual bool Reversed
			{
				get
				{
					return this.wrapped.Reversed;
				}
			}

			public virtual bool UpperSameLayerEdge
			{
				get
				{
					return this.wrapped.UpperSameLayerEdge;
				}
			}

			/// <summary>
			/// Replaces the wrapped data with the result from the wrapped object and returns this
			/// wrapper, so the edgeMap entry stays the delegating wrapper after SetPortConstraint.
			/// </summary>
			public virtual IEdgeData WithPortConstraint(bool source, PortConstraint pc)
			{
				this.wrapped = (GroupedIncrementalLayerer.EdgeEndBase)this.wrapped.WithPortConstraint(source, pc);
				return this;
			}

			public virtual void SetEnabled(bool enabled)
			{
				this.wrapped.SetEnabled(enabled);
			}

			public virtual bool FallbackUpperSameLayerEdge
			{
				get
				{
					return this.wrapped.FallbackUpperSameLayerEdge;
				}
				set
				{
					this.wrapped.FallbackUpperSameLayerEdge = value;
				}
			}
		}

		/// <summary>
		/// Node info whose NodeKind is chosen by the stored kind value.
		/// </summary>
		internal class EdgeBundleBase : GroupedIncrementalLayerer.ProxyBase, GroupedIncrementalLayerer.IEdgeCellHolder
		{
			internal readonly sbyte kind;

			internal readonly GroupedIncrementalLayerer.HintEntry side;

			/// <summary>
			/// A null hint is stored as None, so Alignment never returns null.
			/// </summary>
			internal EdgeBundleBase(sbyte kind, HierarchicLayoutSettings config, LaneKey groupInfo, GroupedIncrementalLayerer.HintEntry hint) : base(config, groupInfo)
			{
				this.kind = kind;
				GroupedIncrementalLayerer.HintEntry hint2;
				if (hint != null)
				{
					hint2 = hint;
				}
				else
				{
					hint2 = GroupedIncrementalLayerer.HintEntry.None;
				}
				this.side = hint2;
			}

			public override GroupedIncrementalLayerer.HintEntry Alignment
			{
				get
				{
					return this.side;
				}
			}

			public override NodeKind Type
			{
				get
				{
					// The stored sbyte is cast straight to NodeKind.
					return (NodeKind)this.kind;
				}
			}
		}

		internal partial class EdgeCellListProxy : GroupedIncrementalLayerer.ProxyBase, GroupedIncrementalLayerer.IEdgeCellHolder
		{
			/// <summary>
			/// May be null. FirstSameLayerEdgeCell returns null in that case.
			/// </summary>
			internal DoublyLinkedList cells;

			internal PiecewiseLinearFunction[] segments;

			internal readonly GroupedIncrementalLayerer.HintEntry side;

			/// <summary>
			/// As in EdgeBundleBase, a null hint becomes None.
			/// </summary>
			internal EdgeCellListProxy(HierarchicLayoutSettings config, LaneKey groupInfo, GroupedIncrementalLayerer.HintEntry hint) : base(config, groupInfo)
			{
				GroupedIncrementalLayerer.HintEntry hint2;
				if (hint != null)
				{
					hint2 = hint;
				}
				else
				{
					hint2 = GroupedIncrementalLayerer.HintEntry.None;
				}
				this.side = hint2;
			}

			public override GroupedIncrementalLayerer.HintEntry Alignment
			{
				get
				{
					return this.side;
				}
			}

			public override NodeKind Type
			{
				get
				{
					return NodeKind.Normal;
				}
			}

			public override LinkedNode FirstSameLayerEdgeCell
			{
				get
				{
					if (this.cells == null)
					{
						return null;
					}
					return this.cells.FirstCell;
				}
			}
		}
	}
}
