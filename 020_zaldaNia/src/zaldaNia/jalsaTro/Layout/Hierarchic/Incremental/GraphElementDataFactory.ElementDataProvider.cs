/*
 * Builds and registers the per-node and per-edge layout records for an incremental hierarchic
 * layout, and splits edges that cross layers by inserting intermediate nodes. Each factory method
 * creates a record, stores it in nodeRealizers or edgeRealizers under the node or edge it
 * describes, and returns it, so later lookups by node or edge find the newest record.
 * ConnectLayerEdges walks one layer's nodes and hands each selected edge to
 * RouteEdgeThroughLayers. That method picks a split strategy from the endpoint records and calls
 * FindEdgeEndpoint, RerouteEdge, FindEdge or CreateGroupProxy to build the replacement pieces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class GraphElementDataFactory : IncrementalLayouterBase
	{
		internal sealed partial class ElementDataProvider : IIncrementalItemFactory
		{
			/// <summary>
			/// useSourceSide chooses between two mirrored branches: false sorts each node with the
			/// target-side comparer and routes the edges from fnftajagronrhmk, true uses the
			/// source-side comparer and the edges from hqdjhijrnojqgnrq. Every edge is handed to
			/// RouteEdgeThroughLayers with targetLayer.
			/// </summary>
			private void ConnectLayerEdges(ILayerItem layer, bool useSourceSide, ILayerItem targetLayer)
			{
				if (!useSourceSide)
				{
					// The comparer is created on first use and kept in the field, so later calls
					// reuse it with the graph, edgeLayerMap and dataRegistry it was built with.
					if (this.targetComparer == null)
					{
						this.targetComparer = new LaneComparers.TargetLaneComparer(this.graph, this.edgeLayerMap, this.dataRegistry);
					}
					for (zaldaNia.jalsaTro.Algorithms.CellCursor cell = layer.List.FirstCell; cell != null; cell = cell.qnng())
					{
						// Each cell's Info is cast to Node, so every cell in the layer's list must
						// hold a node.
						zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node)cell.Info;
						node.nkhrotdpifc(this.targetComparer);
						// The edges are gathered into an array first, and the inner loop then
						// routes them one by one.
						zaldaNia.jalsaTro.Algorithms.Edge[] edges = new zaldaNia.jalsaTro.Algorithms.EdgeList(node.fnftajagronrhmk()).sipgblcihhe();
						for (int i = 0; i < edges.Length; i++)
						{
							this.RouteEdgeThroughLayers(edges[i], targetLayer, useSourceSide);
						}
					}
				}
				else
				{
					// Mirror of the branch above, using the source-side comparer and edge set.
					if (this.sourceComparer == null)
					{
						this.sourceComparer = new LaneComparers.SourceLaneComparer(this.graph, this.edgeLayerMap, this.dataRegistry);
					}
					for (zaldaNia.jalsaTro.Algorithms.CellCursor cell = layer.List.FirstCell; cell != null; cell = cell.qnng())
					{
						zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node)cell.Info;
						node.hmeafhphlfrs(this.sourceComparer);
						zaldaNia.jalsaTro.Algorithms.Edge[] edges = new zaldaNia.jalsaTro.Algorithms.EdgeList(node.hqdjhijrnojqgnrq()).sipgblcihhe();
						for (int i = 0; i < edges.Length; i++)
						{
							this.RouteEdgeThroughLayers(edges[i], targetLayer, useSourceSide);
						}
					}
				}
			}

			/// <summary>
			/// Only the source end of the edge is checked: for a GroupBegin or GroupEnd source, the
			/// lane comes from the group node's lane table, and CreateBendNode gets it as an extra
			/// argument. Any other source type uses the two-argument CreateBendNode.
			/// </summary>
			private zaldaNia.jalsaTro.Algorithms.Node FindEdgeEndpoint(ILayerItem layer, zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				IGroupInfo sourceInfo = (IGroupInfo)this.nodeRealizers.Get(edge.Source);
				// The record stored for the source must implement IGroupInfo, or the cast throws.
				if (sourceInfo.Type == NodeDummyType.GroupBegin || sourceInfo.Type == NodeDummyType.GroupEnd)
				{
					zaldaNia.jalsaTro.Algorithms.Node groupNode = sourceInfo.GroupNode;
					LaneDescriptor laneDescriptor;
					if (sourceInfo.Type == NodeDummyType.GroupBegin)
					{
						// GroupBegin and GroupEnd read the group's lane through different
						// laneIndexTable lookups. CreateGroupProxy uses the same two lookups for
						// types 12 and 13.
						laneDescriptor = this.laneIndexTable.stsgipsqskgmtnnrqonso(groupNode);
					}
					else
					{
						laneDescriptor = this.laneIndexTable.btgirblegpcpimejlmmod(groupNode);
					}
					return this.CreateBendNode(layer, edge, laneDescriptor);
				}
				return this.CreateBendNode(layer, edge);
			}

			/// <summary>
			/// Four cases: both ends are bend dummies, only the source is, only the target is, or
			/// neither is. In the first three, a node from FindEdgeEndpoint (built from the bend
			/// record's AssociatedEdge) is passed to brdnslefpq with the edge. RerouteEdge then
			/// adds a new edge that covers the other side. Only the fourth case passes the edge to
			/// dctsqoftbh at the end.
			/// </summary>
			private void RouteEdgeThroughLayers(zaldaNia.jalsaTro.Algorithms.Edge edge, ILayerItem layer, bool useSourceSide)
			{
				IGroupInfo sourceInfo = (IGroupInfo)this.nodeRealizers.Get(edge.Source);
				IGroupInfo targetInfo = (IGroupInfo)this.nodeRealizers.Get(edge.Target);
				bool sourceIsBend = sourceInfo.Type == NodeDummyType.Bend;
				bool targetIsBend = targetInfo.Type == NodeDummyType.Bend;
				if (sourceIsBend && targetIsBend)
				{
					zaldaNia.jalsaTro.Algorithms.Node bendNode = this.FindEdgeEndpoint(layer, sourceInfo.AssociatedEdge);
					// The target is read before brdnslefpq runs, so the new edge from bendNode
					// goes to the target the edge had on entry.
					zaldaNia.jalsaTro.Algorithms.Node target = edge.Target;
					zaldaNia.jalsaTro.Algorithms.Edge prevOutEdge = edge.PrevOutEdge;
					// The out-edge position used as the anchor for brdnslefpq: after the previous
					// out-edge when one exists, otherwise before the next out-edge.
					if (prevOutEdge != null)
					{
						this.graph.brdnslefpq(edge, edge.Source, prevOutEdge, zaldaNia.jalsaTro.Algorithms.InsertionPosition.After, bendNode, null, zaldaNia.jalsaTro.Algorithms.InsertionPosition.After);
					}
					else
					{
						this.graph.brdnslefpq(edge, edge.Source, edge.NextOutEdge, zaldaNia.jalsaTro.Algorithms.InsertionPosition.Before, bendNode, null, zaldaNia.jalsaTro.Algorithms.InsertionPosition.After);
					}
					this.RerouteEdge(bendNode, target, edge, false, false);
				}
				else if (sourceIsBend)
				{
					// The bend is found from the source record here, but the new node is passed as
					// the first node argument of brdnslefpq, and the original source is kept for
					// the new edge.
					zaldaNia.jalsaTro.Algorithms.Node bendNode = this.FindEdgeEndpoint(layer, sourceInfo.AssociatedEdge);
					zaldaNia.jalsaTro.Algorithms.Node source = edge.Source;
					zaldaNia.jalsaTro.Algorithms.Edge prevInEdge = edge.PrevInEdge;
					// The in-edge order at the target anchors the call: after PrevInEdge when
					// present, otherwise before NextInEdge.
					if (prevInEdge != null)
					{
						this.graph.brdnslefpq(edge, bendNode, null, zaldaNia.jalsaTro.Algorithms.InsertionPosition.After, edge.Target, edge.PrevInEdge, zaldaNia.jalsaTro.Algorithms.InsertionPosition.After);
					}
					else
					{
						this.graph.brdnslefpq(edge, bendNode, null, zaldaNia.jalsaTro.Algorithms.InsertionPosition.After, edge.Target, edge.NextInEdge, zaldaNia.jalsaTro.Algorithms.InsertionPosition.Before);
					}
					// The new edge runs from the saved source to bendNode and gets SplitEdgeData,
					// because both flags are false.
					this.RerouteEdge(source, bendNode, edge, false, false);
				}
				else if (targetIsBend)
				{
					// Same wiring as the both-bends case, but the bend comes from the target
					// record's AssociatedEdge.
					zaldaNia.jalsaTro.Algorithms.Node bendNode = this.FindEdgeEndpoint(layer, targetInfo.AssociatedEdge);
					zaldaNia.jalsaTro.Algorithms.Node target = edge.Target;
					zaldaNia.jalsaTro.Algorithms.Edge prevOutEdge = edge.PrevOutEdge;
					if (prevOutEdge != null)
					{
						this.graph.brdnslefpq(edge, edge.Source, prevOutEdge, zaldaNia.jalsaTro.Algorithms.InsertionPosition.After, bendNode, null, zaldaNia.jalsaTro.Algorithms.InsertionPosition.After);
					}
					else
					{
						this.graph.brdnslefpq(edge, edge.Source, edge.NextOutEdge, zaldaNia.jalsaTro.Algorithms.InsertionPosition.Before, bendNode, null, zaldaNia.jalsaTro.Algorithms.InsertionPosition.After);
					}
					this.RerouteEdge(bendNode, target, edge, false, false);
				}
				else
				{
					// When neither endpoint is a bend, the edge's own record decides the split.
					// The record must already exist, for example from GetEdgeBundle, and must be
					// an ILayoutItemInfo.
					ILayoutItemInfo edgeInfo = (ILayoutItemInfo)this.edgeRealizers.Get(edge);
					if (edgeInfo.Type == EdgeDummyType.BorderEdge)
					{
						// The source record's Type is narrowed to sbyte and passed as the proxy
						// type. CreateGroupProxy only sets a lane for values 12 and 13.
						zaldaNia.jalsaTro.Algorithms.Node proxyNode = this.CreateGroupProxy(sourceInfo.GroupNode, layer, (sbyte)sourceInfo.Type);
						layer.Add(proxyNode);
						// FindEdge always creates a new edge with a fresh TrackedEdgeData record,
						// so this pair of calls builds source→proxy→target beside the original
						// edge.
						this.FindEdge(edge.Source, proxyNode);
						this.FindEdge(proxyNode, edge.Target);
					}
					else
					{
						zaldaNia.jalsaTro.Algorithms.Node splitNode = this.FindEdgeEndpoint(layer, edge);
						// Split into source→splitNode and splitNode→target. sourceEnd=true marks
						// the first piece TargetSplitData and carries over the old edge's
						// qppdscgepjppnihrn value. targetEnd=true marks the second piece
						// SourceSplitData and carries over ooccpssjjeqsqpcih.
						zaldaNia.jalsaTro.Algorithms.Edge sourcePart = this.RerouteEdge(edge.Source, splitNode, edge, true, false);
						// sourcePart is passed to brdnslefpq with its own endpoints, anchored
						// after the original edge in the source's out-edge order.
						this.graph.brdnslefpq(sourcePart, sourcePart.Source, edge, zaldaNia.jalsaTro.Algorithms.InsertionPosition.After, sourcePart.Target, null, zaldaNia.jalsaTro.Algorithms.InsertionPosition.Before);
						this.RerouteEdge(splitNode, edge.Target, edge, false, true);
					}
					this.graph.dctsqoftbh(edge);
				}
			}
			public ILayoutItemInfo GetBundleOfEdge(zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				throw new NotSupportedException();
			}
			public ILayoutItemInfo GetSameLayerEdgeBundle(zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				throw new NotSupportedException();
			}
			public IGroupInfo GetEdgeGroupInfo(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				// The lane is taken from the edge's target, or from its source when the edge's
				// record is marked Reversed, and forwarded to the three-argument overload.
				ILayoutItemInfo edgeInfo = this.dataRegistry.tlrskfeedhr(edge);
				zaldaNia.jalsaTro.Algorithms.Node node2 = node;
				zaldaNia.jalsaTro.Algorithms.Edge edge2 = edge;
				IIncrementalItemInfoProvider infoProvider = this.dataRegistry;
				zaldaNia.jalsaTro.Algorithms.Node gn;
				if (!edgeInfo.Reversed)
				{
					gn = edge.Target;
				}
				else
				{
					gn = edge.Source;
				}
				return this.GetEdgeGroupInfo(node2, edge2, infoProvider.gthatgmmfst(gn).LaneDescriptor);
			}
			public IGroupInfo GetEdgeGroupInfo(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor laneDescriptor)
			{
				// Replaces any record already stored for node with the new LaneNodeData.
				IGroupInfo info = new GraphElementDataFactory.LaneNodeData(node, edge, laneDescriptor);
				this.nodeRealizers.Set(node, info);
				return info;
			}
			public ILayoutItemInfo GetEdgeBundle(zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				// Every option map is optional. A missing map, or no entry for this edge, leaves
				// the matching value null.
				PortConstraint sourceConstraint = null;
				PortConstraint targetConstraint = null;
				zaldaNia.jalsaTro.Util.ICollection sourceCandidates = null;
				zaldaNia.jalsaTro.Util.ICollection targetCandidates = null;
				object sourceGroupId = null;
				object targetGroupId = null;
				ILayoutItemInfo result;
				EdgeRoutingSettings routingSettings = null;
				if (this.sourcePortConstraints != null)
				{
					sourceConstraint = (PortConstraint)this.sourcePortConstraints.Get(edge);
				}
				if (this.targetPortConstraints != null)
				{
					targetConstraint = (PortConstraint)this.targetPortConstraints.Get(edge);
				}
				if (this.sourcePortCollections != null)
				{
					// Non-null candidate collections are wrapped in a new ObjectList before use.
					sourceCandidates = CollectionUtil.a(this.sourcePortCollections.Get(edge));
					if (sourceCandidates != null)
					{
						sourceCandidates = new ObjectList(sourceCandidates);
					}
				}
				if (this.targetPortCollections != null)
				{
					targetCandidates = CollectionUtil.a(this.targetPortCollections.Get(edge));
					if (targetCandidates != null)
					{
						targetCandidates = new ObjectList(targetCandidates);
					}
				}
				if (this.sourceGroupIds != null)
				{
					sourceGroupId = this.sourceGroupIds.Get(edge);
				}
				if (this.targetGroupIds != null)
				{
					targetGroupId = this.targetGroupIds.Get(edge);
				}
				// If the graph carries the grouping map, an endpoint flagged there loses its
				// candidates and group id, but its port constraint is kept.
				zaldaNia.jalsaTro.Algorithms.IDataMapReader groupNodes = this.graph.jhnrddgjtljrbas(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey);
				if (groupNodes != null)
				{
					if (groupNodes.GetBool(edge.Source))
					{
						sourceCandidates = null;
						sourceGroupId = null;
					}
					if (groupNodes.GetBool(edge.Target))
					{
						targetCandidates = null;
						targetGroupId = null;
					}
				}
				if (this.edgeBorderStyles != null)
				{
					object style = this.edgeBorderStyles.Get(edge);
					// An entry of any other type is ignored, and routingSettings stays null.
					if (style is EdgeRoutingSettings)
					{
						routingSettings = (EdgeRoutingSettings)style;
					}
				}
				// Record choice: constraints or candidates together with a group id give
				// PortEdgeData, and without a group id give GroupEdgeData. A group id alone gives
				// PortBorderData, and none of these gives BorderEdgeData. Example: only
				// targetGroupId set gives PortBorderData(routingSettings, null, id).
				bool hasGroupIds = sourceGroupId != null || targetGroupId != null;
				if (sourceConstraint != null || targetConstraint != null || sourceCandidates != null || targetCandidates != null)
				{
					if (hasGroupIds)
					{
						result = new GraphElementDataFactory.PortEdgeData(edge, routingSettings, sourceGroupId, targetGroupId, sourceConstraint, sourceCandidates, targetConstraint, targetCandidates);
					}
					else
					{
						result = new GraphElementDataFactory.GroupEdgeData(edge, routingSettings, sourceConstraint, sourceCandidates, targetConstraint, targetCandidates, sourceGroupId, targetGroupId);
					}
				}
				else if (hasGroupIds)
				{
					result = new GraphElementDataFactory.PortBorderData(routingSettings, sourceGroupId, targetGroupId);
				}
				else
				{
					result = new GraphElementDataFactory.BorderEdgeData(routingSettings);
				}
				// The record is stored under the edge, replacing any earlier one, so
				// RouteEdgeThroughLayers reads this record.
				this.edgeRealizers.Set(edge, result);
				return result;
			}
			public IGroupInfo GetGroupInfo(zaldaNia.jalsaTro.Algorithms.Node node)
			{
				// Each of the three optional node maps is read by type test. An entry of the wrong
				// type counts as absent, and that argument to NodeRealizerData is null.
				LabelCellInfo portCandidateSetSettings = null;
				if (this.nodeProxyInfo != null)
				{
					object proxyInfo = this.nodeProxyInfo.Get(node);
					if (proxyInfo is LabelCellInfo)
					{
						portCandidateSetSettings = (LabelCellInfo)proxyInfo;
					}
				}
				LaneDescriptor laneDescriptor = null;
				if (this.nodeLaneDescriptors != null)
				{
					object lane = this.nodeLaneDescriptors.Get(node);
					if (lane is LaneDescriptor)
					{
						laneDescriptor = (LaneDescriptor)lane;
					}
				}
				GraphElementDataFactory.rtkjnarpobsciko sequenceConstraint = null;
				if (this.nodeGroupInfo != null)
				{
					object groupInfo = this.nodeGroupInfo.Get(node);
					if (groupInfo is GraphElementDataFactory.rtkjnarpobsciko)
					{
						sequenceConstraint = (GraphElementDataFactory.rtkjnarpobsciko)groupInfo;
					}
				}
				IGroupInfo info = new GraphElementDataFactory.NodeRealizerData(portCandidateSetSettings, laneDescriptor, sequenceConstraint);
				this.nodeRealizers.Set(node, info);
				return info;
			}
			public IGroupInfo CreateProxyRealizer(zaldaNia.jalsaTro.Algorithms.Node node, double width, double height, zaldaNia.jalsaTro.Algorithms.Edge[] edges)
			{
				// The edges array goes into ProxyNodeData as given, and the fourth argument is
				// always null.
				IGroupInfo result = new GraphElementDataFactory.ProxyNodeData(width, height, edges, null);
				this.nodeRealizers.Set(node, result);
				return result;
			}
			public IGroupInfo AddProxyToGroup(zaldaNia.jalsaTro.Algorithms.Node proxyNode, zaldaNia.jalsaTro.Algorithms.Node realNode, zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				// Same as CreateLaneDummyRealizer with no lane descriptor.
				return this.CreateLaneDummyRealizer(proxyNode, realNode, edge, null);
			}
			public IGroupInfo CreateLaneDummyRealizer(zaldaNia.jalsaTro.Algorithms.Node dummyNode, zaldaNia.jalsaTro.Algorithms.Node realNode, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor laneDescriptor)
			{
				// The record is stored under dummyNode, while realNode is only kept inside the
				// record.
				IGroupInfo result = new GraphElementDataFactory.ProxyDummyData(realNode, edge, laneDescriptor);
				this.nodeRealizers.Set(dummyNode, result);
				return result;
			}

			public IGroupInfo CreateDummyRealizer(zaldaNia.jalsaTro.Algorithms.Node dummyNode, zaldaNia.jalsaTro.Algorithms.Node realNode, zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				// Same as CreatePortDummyRealizer with a null lane descriptor.
				return this.CreatePortDummyRealizer(dummyNode, realNode, edge, null);
			}

			public IGroupInfo CreatePortDummyRealizer(zaldaNia.jalsaTro.Algorithms.Node dummyNode, zaldaNia.jalsaTro.Algorithms.Node realNode, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor laneDescriptor)
			{
				IGroupInfo result = new GraphElementDataFactory.PortDummyData(realNode, edge, laneDescriptor);
				this.nodeRealizers.Set(dummyNode, result);
				return result;
			}

			public IGroupInfo CreateDirectedRealizer(bool proxyIsSource, zaldaNia.jalsaTro.Algorithms.Node dummyNode, zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.Node proxyNode, zaldaNia.jalsaTro.Algorithms.Edge proxyEdge)
			{
				IGroupInfo result;
				// proxyIsSource=true yields TargetSideData with the lane of edge's target, and
				// false yields SourceSideData with the lane of edge's source. Both endpoints must
				// already have records in dataRegistry.
				if (proxyIsSource)
				{
					result = new GraphElementDataFactory.TargetSideData(edge, proxyEdge, proxyNode, this.dataRegistry.gthatgmmfst(edge.Target).LaneDescriptor);
				}
				else
				{
					result = new GraphElementDataFactory.SourceSideData(edge, proxyEdge, proxyNode, this.dataRegistry.gthatgmmfst(edge.Source).LaneDescriptor);
				}
				this.nodeRealizers.Set(dummyNode, result);
				return result;
			}

			public zaldaNia.jalsaTro.Algorithms.Node CreateGroupProxy(zaldaNia.jalsaTro.Algorithms.Node groupNode, ILayerItem layer, sbyte type)
			{
				// The new node gets size 1×1 through ngffehq, unlike the 0×0 group and lane nodes
				// further down.
				zaldaNia.jalsaTro.Algorithms.Node node = this.graph.tpeofjrqdn();
				this.graph.ngffehq(node, 1.0, 1.0);
				LaneDescriptor laneDescriptor = null;
				// Only types 12 and 13 look up a lane, using the same two lookups as
				// FindEdgeEndpoint. Any other type leaves the lane null.
				switch (type)
				{
				case 12:
					laneDescriptor = this.laneIndexTable.stsgipsqskgmtnnrqonso(groupNode);
					break;
				case 13:
					laneDescriptor = this.laneIndexTable.btgirblegpcpimejlmmod(groupNode);
					break;
				}
				IGroupInfo value = new GraphElementDataFactory.GroupProxyData(laneDescriptor, groupNode, layer, type);
				this.nodeRealizers.Set(node, value);
				// The new node is also passed to b on the object qacrkahqbjc returns for the group
				// node.
				this.laneIndexTable.qacrkahqbjc(groupNode).b(node);
				return node;
			}

			public zaldaNia.jalsaTro.Algorithms.Node CreateTemporaryNode()
			{
				zaldaNia.jalsaTro.Algorithms.Node node = this.graph.tpeofjrqdn();
				this.graph.ngffehq(node, 1.0, 1.0);
				// Stored as SpacerNodeData with type 14 and no other data.
				IGroupInfo value = new GraphElementDataFactory.SpacerNodeData(14, null, null, null);
				this.nodeRealizers.Set(node, value);
				return node;
			}

			public zaldaNia.jalsaTro.Algorithms.Node CreateGroupNode(ILayerItem layer, object groupId)
			{
				zaldaNia.jalsaTro.Algorithms.Node node = this.graph.tpeofjrqdn();
				this.graph.ngffehq(node, 0.0, 0.0);
				// A layer of type SourceGroupNodes makes RegisterGroupInfo receive true. The node
				// is added to the layer only after its record is stored.
				this.RegisterGroupInfo(node, groupId, layer.Type == LayerItemType.SourceGroupNodes);
				layer.Add(node);
				return node;
			}
			public IGroupInfo RegisterGroupInfo(zaldaNia.jalsaTro.Algorithms.Node node, object groupId, bool source)
			{
				IGroupInfo value;
				// source=true produces TargetGroupData and false produces SourceGroupData. Callers
				// must pass the flag accordingly.
				if (source)
				{
					value = new GraphElementDataFactory.TargetGroupData(node, groupId, null);
				}
				else
				{
					value = new GraphElementDataFactory.SourceGroupData(node, groupId, null);
				}
				this.nodeRealizers.Set(node, value);
				return value;
			}

			public IGroupInfo CreateEdgeEndRealizer(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				IGroupInfo result = new GraphElementDataFactory.EdgeEndData(edge, this.dataRegistry.gthatgmmfst(edge.Source).LaneDescriptor);
				this.nodeRealizers.Set(node, result);
				return result;
			}

			public IGroupInfo WrapNodeRealizer(zaldaNia.jalsaTro.Algorithms.Node node)
			{
				// The current record is read before Set replaces it, so the wrapper holds the
				// previous record. Wrapping twice nests wrappers.
				IGroupInfo result = new GraphElementDataFactory.WrappedNodeData(node, (IGroupInfo)this.nodeRealizers.Get(node));
				this.nodeRealizers.Set(node, result);
				return result;
			}
			public zaldaNia.jalsaTro.Algorithms.Edge FindEdge(zaldaNia.jalsaTro.Algorithms.Node source, zaldaNia.jalsaTro.Algorithms.Node target)
			{
				// Despite its name this always creates a new edge and registers a fresh
				// TrackedEdgeData for it. It never looks up an existing edge.
				zaldaNia.jalsaTro.Algorithms.Edge edge = this.graph.CreateEdge(source, target);
				ILayoutItemInfo value = new GraphElementDataFactory.TrackedEdgeData();
				this.edgeRealizers.Set(edge, value);
				return edge;
			}

			public zaldaNia.jalsaTro.Algorithms.Node CreateGroupedNode(zaldaNia.jalsaTro.Algorithms.Node groupNode, object groupId, ILayerItem layer, zaldaNia.jalsaTro.Algorithms.Edge e)
			{
				// The lane comes from the node at the far end of e from groupNode, taken from its
				// IGroupInfo record if present, otherwise from nodeLaneDescriptors.
				zaldaNia.jalsaTro.Algorithms.Node opposite = e.ronektcm(groupNode);
				LaneDescriptor laneDescriptor = null;
				if (this.nodeRealizers.Get(opposite) is IGroupInfo)
				{
					laneDescriptor = ((IGroupInfo)this.nodeRealizers.Get(opposite)).LaneDescriptor;
				}
				else if (this.nodeLaneDescriptors.Get(opposite) is LaneDescriptor)
				{
					laneDescriptor = (LaneDescriptor)this.nodeLaneDescriptors.Get(opposite);
				}
				LaneDescriptor firstLane = this.laneIndexTable.stsgipsqskgmtnnrqonso(groupNode);
				LaneDescriptor lastLane = this.laneIndexTable.btgirblegpcpimejlmmod(groupNode);
				// The lane is then clamped into the group's first..last lane range using
				// CompareTo. Example: if the far end's lane sorts before firstLane, firstLane is
				// used. With no far-end lane, firstLane is used. If either bound is missing, the
				// lane is null.
				if (firstLane == null || lastLane == null)
				{
					laneDescriptor = null;
				}
				else if (laneDescriptor == null)
				{
					laneDescriptor = firstLane;
				}
				else
				{
					if (firstLane.CompareTo(laneDescriptor) > 0)
					{
						laneDescriptor = firstLane;
					}
					if (lastLane.CompareTo(laneDescriptor) < 0)
					{
						laneDescriptor = lastLane;
					}
				}
				zaldaNia.jalsaTro.Algorithms.Node node = this.graph.tpeofjrqdn();
				this.graph.ngffehq(node, 0.0, 0.0);
				IGroupInfo info = new GraphElementDataFactory.GroupLaneData(laneDescriptor, groupNode, layer, e);
				this.nodeRealizers.Set(node, info);
				layer.Add(node);
				return node;
			}
			public zaldaNia.jalsaTro.Algorithms.Edge RerouteEdge(zaldaNia.jalsaTro.Algorithms.Node newSource, zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, bool sourceEnd, bool targetEnd)
			{
				// Always creates a new edge and leaves oldEdge in place. The flags choose the
				// record: sourceEnd gives TargetSplitData and wins over targetEnd, targetEnd gives
				// SourceSplitData, and neither gives SplitEdgeData.
				zaldaNia.jalsaTro.Algorithms.Edge edge = this.graph.CreateEdge(newSource, newTarget);
				ILayoutItemInfo oldConfig = this.dataRegistry.tlrskfeedhr(oldEdge);
				ILayoutItemInfo value;
				if (sourceEnd)
				{
					value = new GraphElementDataFactory.TargetSplitData(oldEdge, oldConfig);
					// Carries the value qppdscgepjppnihrn returns for oldEdge onto the new edge
					// through idjjllrpporsjqqta.
					this.graph.idjjllrpporsjqqta(edge, this.graph.qppdscgepjppnihrn(oldEdge));
				}
				else
				{
					if (targetEnd)
					{
						value = new GraphElementDataFactory.SourceSplitData(oldEdge, oldConfig);
						// The target-end counterpart carries ooccpssjjeqsqpcih through
						// gojrirrojskngbaon.
						this.graph.gojrirrojskngbaon(edge, this.graph.ooccpssjjeqsqpcih(oldEdge));
					}
					else
					{
						value = new GraphElementDataFactory.SplitEdgeData(oldEdge, oldConfig);
					}
				}
				this.edgeRealizers.Set(edge, value);
				return edge;
			}
			public zaldaNia.jalsaTro.Algorithms.Edge RerouteEdgeInPlace(zaldaNia.jalsaTro.Algorithms.Node newSource, zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, bool sourceEnd, bool targetEnd)
			{
				// Same shape as RerouteEdge, but it uses the Mirrored records and swaps the two
				// getters. The source end copies ooccpssjjeqsqpcih and the target end copies
				// qppdscgepjppnihrn.
				zaldaNia.jalsaTro.Algorithms.Edge edge = this.graph.CreateEdge(newSource, newTarget);
				ILayoutItemInfo oldConfig = this.dataRegistry.tlrskfeedhr(oldEdge);
				ILayoutItemInfo value;
				if (sourceEnd)
				{
					value = new GraphElementDataFactory.MirroredTargetData(oldEdge, oldConfig);
					this.graph.idjjllrpporsjqqta(edge, this.graph.ooccpssjjeqsqpcih(oldEdge));
				}
				else
				{
					if (targetEnd)
					{
						value = new GraphElementDataFactory.MirroredSourceData(oldEdge, oldConfig);
						this.graph.gojrirrojskngbaon(edge, this.graph.qppdscgepjppnihrn(oldEdge));
					}
					else
					{
						GraphElementDataFactory.SplitEdgeData splitData = new GraphElementDataFactory.SplitEdgeData(oldEdge, oldConfig);
						// When neither end is set, the SplitEdgeData record gets a8(true), which
						// RerouteEdge does not call.
						splitData.a8(true);
						value = splitData;
					}
				}
				this.edgeRealizers.Set(edge, value);
				return edge;
			}
			public zaldaNia.jalsaTro.Algorithms.Edge CreateBridgeEdge(zaldaNia.jalsaTro.Algorithms.Node gn1, zaldaNia.jalsaTro.Algorithms.Node gn2, zaldaNia.jalsaTro.Algorithms.Edge representative)
			{
				zaldaNia.jalsaTro.Algorithms.Edge edge = this.graph.CreateEdge(gn1, gn2);
				// Both nodes must already have IGroupInfo records, because their GroupIds go into
				// the new MergedGroupData.
				IGroupInfo firstInfo = (IGroupInfo)this.nodeRealizers.Get(gn1);
				IGroupInfo secondInfo = (IGroupInfo)this.nodeRealizers.Get(gn2);
				object groupId = firstInfo.GroupId;
				object otherGroupId = secondInfo.GroupId;
				zaldaNia.jalsaTro.Algorithms.Edge edge2 = representative;
				EdgeRoutingSettings associatedBorderLine;
				// Without a representative edge the border-line settings stay null. With one, its
				// dataRegistry record must exist.
				if (representative != null)
				{
					associatedBorderLine = this.dataRegistry.tlrskfeedhr(representative).ftpfbroqbftdainhdepq;
				}
				else
				{
					associatedBorderLine = null;
				}
				ILayoutItemInfo value = new GraphElementDataFactory.MergedGroupData(groupId, otherGroupId, edge2, associatedBorderLine);
				this.edgeRealizers.Set(edge, value);
				return edge;
			}
			public void RemoveSegment(zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				// Both endpoint records must be NodeInfo, and each gets e(edge). info is then
				// reused for the target, so the edgeLayerMap lookup uses the target's Layer.
				GraphElementDataFactory.NodeInfo info = (GraphElementDataFactory.NodeInfo)this.nodeRealizers.Get(edge.Source);
				info.e(edge);
				info = (GraphElementDataFactory.NodeInfo)this.nodeRealizers.Get(edge.Target);
				info.e(edge);
				this.edgeLayerMap.qnbifmke(info.Layer).plecamotdqibcogs(edge);
			}
			public zaldaNia.jalsaTro.Algorithms.Edge CreateProxyEdge(ILayerItem layer, zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.Node toProxy)
			{
				// Reference comparison: the proxy is treated as the source only when toProxy is
				// exactly edge.Source, and otherwise as the target.
				bool proxyIsSource = (object)edge.Source == (object)toProxy;
				zaldaNia.jalsaTro.Algorithms.Node node = this.graph.tpeofjrqdn();
				this.graph.ngffehq(node, 0.0, 0.0);
				zaldaNia.jalsaTro.Algorithms.Edge proxyEdge;
				ILayoutItemInfo value;
				if (proxyIsSource)
				{
					// proxyEdge runs from toProxy to the new 0×0 node and receives the edge's
					// qppdscgepjppnihrn value. The edge's own value is set to Point2D.Origin, and
					// the edge is then passed to brdnslefpq with the new node and its target.
					proxyEdge = this.graph.CreateEdge(toProxy, node);
					this.graph.idjjllrpporsjqqta(proxyEdge, this.graph.qppdscgepjppnihrn(edge));
					this.graph.idjjllrpporsjqqta(edge, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D.Origin);
					this.graph.brdnslefpq(edge, node, edge.Target);
					value = new GraphElementDataFactory.TargetSplitData(edge, this.dataRegistry.tlrskfeedhr(edge));
				}
				else
				{
					// Mirror of the branch above for the target side, using ooccpssjjeqsqpcih and
					// gojrirrojskngbaon.
					proxyEdge = this.graph.CreateEdge(node, toProxy);
					this.graph.gojrirrojskngbaon(proxyEdge, this.graph.ooccpssjjeqsqpcih(edge));
					this.graph.gojrirrojskngbaon(edge, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D.Origin);
					this.graph.brdnslefpq(edge, edge.Source, node);
					value = new GraphElementDataFactory.SourceSplitData(edge, this.dataRegistry.tlrskfeedhr(edge));
				}
				// The split record goes on proxyEdge. CreateDirectedRealizer then stores the
				// node's record before the node is added to the layer.
				this.edgeRealizers.Set(proxyEdge, value);
				this.CreateDirectedRealizer(proxyIsSource, node, edge, toProxy, proxyEdge);
				layer.Add(node);
				return proxyEdge;
			}
		}
	}
}
