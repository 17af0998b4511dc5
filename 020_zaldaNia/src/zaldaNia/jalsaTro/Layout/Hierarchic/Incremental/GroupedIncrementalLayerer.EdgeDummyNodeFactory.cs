/*
 * Creates and removes the helper nodes and per-item records that grouped incremental layering
 * needs while it inserts edges into a layered graph. GetEdgeProxy moves one end of an edge onto a
 * zero-size proxy in the endpoint's layer, and GetProxiedEdge reverses that and adds bends where
 * the proxy stood. Between the two calls, firstCache and secondCache hold the edge's original
 * endpoint offsets. Edges that span several layers are split into chains with end proxies. New
 * group or label layers are inserted into the shared layer list, and the edges next to them are
 * split through them. The record factories store node records in nodeInfoMap and edge records in
 * edgeMap, where SplitEdge and later steps read them back.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	using System;
	using System.Collections;


	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Util;
	using zaldaNia.jalsaTro.Algorithms.Geometry;
	using zaldaNia.jalsaTro.Layout.Grouping;

	public partial class GroupedIncrementalLayerer : MultiStageLayouter
	{
		internal sealed partial class EdgeDummyNodeFactory : ILayeredItemFactory
		{
			/**
			 * Creates a proxy for the given edge and replaces the specified edge
			 * endpoint.
			 * @param edge the edge for which a proxy should be created.
			 * @param source true if the query refers to the source node of edge
			 * or false if the query refers to the target node of edge.            
			 */
			public zaldaNia.jalsaTro.Algorithms.Node GetEdgeProxy(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source)
			{
				// A null lane means the SideNodeProxy record created for the proxy carries no
				// lane.
				return GetEdgeProxy(edge, source, null);
			}

			/// <summary>
			/// The proxy goes into the layer of the endpoint it replaces and gets a record linking
			/// it to the real node and the edge. The edge's relative endpoint offset is saved in
			/// firstCache (source side) or secondCache (target side) and then reset to the origin.
			/// GetProxiedEdge later reads that saved offset to undo the change.
			/// </summary>
			public zaldaNia.jalsaTro.Algorithms.Node GetEdgeProxy(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source, LaneKey laneDescriptor)
			{
				// determine layer
				int layerIndex = this.itemData.GetNodeData(source ? edge.Source : edge.Target).Layer;

				// build proxy node
				zaldaNia.jalsaTro.Algorithms.Node proxy = graph.CreateNode();
				// With zero size the proxy's top-left corner equals its center, so placing the
				// corner at the absolute endpoint and resetting the offset to the origin leaves
				// the edge attached at the same spot.
				graph.SetSize(proxy, 0.0, 0.0);

				// The absolute point is read before ChangeEdge, while the edge still ends at the
				// real node.
				zaldaNia.jalsaTro.Algorithms.Geometry.Point2D endPoint = source ? graph.GetAbsoluteSourcePoint(edge) : graph.GetAbsoluteTargetPoint(edge);

				// adjust position of node so that it will stay at its position when inserted
				// into the layer later on.
				graph.SetTopLeft(proxy, endPoint.XValue, endPoint.YValue);

				// register proxy node
				this.SetNodeInfo(proxy, source ? edge.Source : edge.Target, edge, laneDescriptor);

				// add to layer
				this.layers.GetRow(layerIndex).Add(proxy);


				// relocate edge
				if (source)
				{
					// remember current end point
					this.firstCache.Put(edge, graph.GetSourcePoint(edge));
					// The offset was stored just above and is put back by GetProxiedEdge. The
					// origin offset makes the edge meet the proxy exactly at the old absolute
					// endpoint.
					graph.SetSourcePoint(edge, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D.Origin);
					// Only the source end moves to the proxy; the target is kept.
					graph.ChangeEdge(edge, proxy, edge.Target);
				}
				else
				{
					// Target-side counterpart: the offset is kept in secondCache, which
					// GetProxiedEdge reads when the proxy has no out-edges.
					this.secondCache.Put(edge, graph.GetTargetPoint(edge));
					graph.SetTargetPoint(edge, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D.Origin);
					graph.ChangeEdge(edge, edge.Source, proxy);
				}
				return proxy;
			}

			/**
			 * The inverse operation of 
			 * {@link #GetEdgeProxy(zaldaNia.jalsaTro.Algorithms.Edge, bool)}.
			 * The proxy node will be removed from the layer it was associated to and from this builder. 
			 * The associated edge with its unchanged endpoint gets returned.
			 * @param proxy node to remove.
			 */
			public zaldaNia.jalsaTro.Algorithms.Edge GetProxiedEdge(zaldaNia.jalsaTro.Algorithms.Node proxy)
			{
				// determine layer
				INodeInfo proxyInfo = this.itemData.GetNodeData(proxy);
				// The layer is looked up before any rewiring, because the proxy is removed from it
				// at the end.
				ILayer layer = this.layers.GetRow(proxyInfo.Layer);

				// reconstruct previous edge position
				zaldaNia.jalsaTro.Algorithms.Edge edge;
				// GetEdgeProxy attaches exactly one edge to each proxy. Zero out-degree means that
				// edge is an in-edge, so the proxy replaced the target; otherwise it replaced the
				// source.
				if (proxy.OutDegree == 0)
				{
					// The assignment inside the call captures the edge, which is then reattached
					// from the proxy back to the associated real node.
					graph.ChangeEdge(edge = proxy.FirstInEdge, proxy.FirstInEdge.Source, proxyInfo.AssociatedNode);
					// The cast requires that secondCache still holds a point for this edge, as
					// stored by GetEdgeProxy with source false.
					graph.SetTargetPoint(edge, (zaldaNia.jalsaTro.Algorithms.Geometry.Point2D) this.secondCache.Get(edge));
					// The bends appended below make the route pass where the proxy stood, at the
					// end of the path.
					IEdgeLayout path = graph.GetLayout(edge);
					{
						HierarchicIncrementalSettings settings = this.itemData.GetEdgeData(edge).
							Layers;
						// Example: a minimum octilinear segment length of 20 gives halfLength 10.
						double halfLength = settings.MinOctilinearSegmentLength / System.Math.Abs(2);
						if (settings.RoutingSettings.DefaultEdgeRoutingStyle ==
							RoutingStyle.Octilinear)
						{
							// Two bends form a diagonal into the target. The first lies at the
							// proxy's x, halfLength above the target's y; the second lies on the
							// target's y, halfLength to the side facing the target. Example: proxy
							// center x 100, target point (150, 300), halfLength 10 gives bends
							// (100, 290) and (110, 300).
							if (graph.GetCenterX(proxy) <
								graph.GetAbsoluteTargetPoint(edge).X)
							{
								path.AddPoint(graph.GetCenterX(proxy),
									graph.GetAbsoluteTargetPoint(edge).Y - halfLength);
								path.AddPoint(graph.GetCenterX(proxy) + halfLength,
									graph.GetAbsoluteTargetPoint(edge).Y);
							}
							else
							{
								path.AddPoint(graph.GetCenterX(proxy),
									graph.GetAbsoluteTargetPoint(edge).Y - halfLength);
								path.AddPoint(graph.GetCenterX(proxy) - halfLength,
									graph.GetAbsoluteTargetPoint(edge).Y);
							}
						}
						else
						{
							// A single bend at the proxy's x on the target's y gives an
							// axis-parallel final segment.
							path.AddPoint(graph.GetCenterX(proxy),
								graph.GetAbsoluteTargetPoint(edge).Y);
						}
					}
				} else
				{
					// restore original edge path
					graph.ChangeEdge(edge = proxy.FirstOutEdge, proxyInfo.AssociatedNode, proxy.FirstOutEdge.Target);
					// Restores the source offset saved in firstCache by GetEdgeProxy with source
					// true.
					graph.SetSourcePoint(edge, (zaldaNia.jalsaTro.Algorithms.Geometry.Point2D)this.firstCache.Get(edge));
					// On this side the new bends must come before the existing ones, so the path
					// is shifted before the first slots are written.
					IEdgeLayout path = graph.GetLayout(edge);
					{
						HierarchicIncrementalSettings settings = this.itemData.GetEdgeData(edge).
							Layers;
						double halfLength = settings.MinOctilinearSegmentLength / System.Math.Abs(2);
						if (settings.RoutingSettings.DefaultEdgeRoutingStyle ==
							RoutingStyle.Octilinear)
						{
							// Two placeholder points are appended, and each existing point is
							// copied two slots up, which frees slots 0 and 1. Example: [A, B]
							// becomes [A, B, 0, 0], then [A, B, A, B], and finally [P0, P1, A, B].
							path.AddPoint(0.0, 0.0);
							path.AddPoint(0.0, 0.0);
							for (int pointIndex = path.GetPointCount() - 1;
								pointIndex >= 2; --pointIndex)
							{
								Point2D previousPoint = path.GetPoint(pointIndex - 2);
								path.SetPoint(pointIndex, previousPoint.XValue, previousPoint.YValue);
							}
							// Mirror of the target case. Slot 0 lies on the source's y, halfLength
							// to the side facing the source; slot 1 lies at the proxy's x,
							// halfLength below. Example: proxy x 100, source (60, 200), halfLength
							// 10 gives (90, 200) then (100, 210).
							if (graph.GetCenterX(proxy) <
								graph.GetAbsoluteSourcePoint(edge).X)
							{
								path.SetPoint(0, graph.GetCenterX(proxy) + halfLength,
									graph.GetAbsoluteSourcePoint(edge).Y);
								path.SetPoint(1, graph.GetCenterX(proxy),
									graph.GetAbsoluteSourcePoint(edge).Y + halfLength);
							}
							else
							{
								path.SetPoint(0, graph.GetCenterX(proxy) - halfLength,
									graph.GetAbsoluteSourcePoint(edge).Y);
								path.SetPoint(1, graph.GetCenterX(proxy),
									graph.GetAbsoluteSourcePoint(edge).Y + halfLength);
							}
						} else
						{
							// Same shift by a single slot, so one bend at the proxy's x on the
							// source's y can go first.
							path.AddPoint(0.0, 0.0);
							for (int pointIndex = path.GetPointCount() - 1;
								pointIndex >= 1; --pointIndex)
							{
								Point2D previousPoint = path.GetPoint(pointIndex - 1);
								path.SetPoint(pointIndex, previousPoint.XValue,
									previousPoint.YValue);
							}
							path.SetPoint(0, graph.GetCenterX(proxy),
								graph.GetAbsoluteSourcePoint(edge).Y);
						}
					}
				}

				// Only the proxy is removed; the returned edge is attached to the real node again.
				layer.Remove(proxy);
				graph.RemoveNode(proxy);

				return edge;
			}

			/**
			 * Expands the given edge across the layers between its endpoints.
			 * @param edge the edge to be expanded          
			 */
			public zaldaNia.jalsaTro.Algorithms.EdgeList GetEdgeInfo(zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				// The edge is made visible again before it is inspected and rewired.
				this.graph.Unhide(edge);


				// The edge record is created and stored in edgeMap before any branch, so
				// self-loops and same-layer edges get one as well.
				IEdgeData edgeData = this.GetEdgeLayoutInfo(edge);
				zaldaNia.jalsaTro.Algorithms.Node source = edge.Source;
				zaldaNia.jalsaTro.Algorithms.Node target = edge.Target;
				// Self-loops go to routeHandler; a null result means no layered chain was made.
				if (source == target)
				{
					this.routeHandler.ProcessEdge(graph, edge);
					return null;
				}

				INodeInfo sourceInfo = this.itemData.GetNodeData(source);
				INodeInfo targetInfo = this.itemData.GetNodeData(target);
				// Example: source in layer 5 and target in layer 2 gives span -3, so the edge is
				// reversed and span becomes 3.
				int span = targetInfo.Layer - sourceInfo.Layer;
				if (span < 0)
				{
					this.reversalStrategy.Reverse(this.graph, this.itemData, edge);
					span = -span;
				}
				else if (span == 0)
				{
					// Edges within one layer are handed to edgeHandler and yield null.
					this.edgeHandler.AddSameLayerEdge(this.graph, edge);
					return null;
				}

				// Adjacent layers need no dummies; the result is a one-edge list.
				if (span == 1)
				{
					return new zaldaNia.jalsaTro.Algorithms.EdgeList(edge);
				}

				// Longer edges are split through the layers in between. Both ends of the resulting
				// chain then get an end proxy in the layer of the chain's first source node and of
				// its last target node.
				zaldaNia.jalsaTro.Algorithms.EdgeList edges = this.portHandler.SplitEdge(this.graph, edge, this.layers, this.itemData, this, true);
				{
					zaldaNia.jalsaTro.Algorithms.Edge headEdge = edges.FirstEdge();
					zaldaNia.jalsaTro.Algorithms.Node headNode = headEdge.Source;
					this.portHandler.InsertEndProxy(this.graph, this.layers.GetRow(this.itemData.GetNodeData(headNode).Layer), edgeData, this, headNode, headEdge);
				}
				{
					zaldaNia.jalsaTro.Algorithms.Edge tailEdge = edges.LastEdge();
					zaldaNia.jalsaTro.Algorithms.Node tailNode = tailEdge.Target;
					this.portHandler.InsertEndProxy(this.graph, this.layers.GetRow(this.itemData.GetNodeData(tailNode).Layer), edgeData, this, tailNode, tailEdge);
				}
				return edges;
			}

			public zaldaNia.jalsaTro.Algorithms.Node CreateDummyNode(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				// Without a lane, GetPortInfo takes the lane from a node context of the edge.
				return CreateDummyNode(layer, edge, null);
			}

			/// <summary>
			/// The dummy has zero size, gets a BendProxy record through GetPortInfo and is appended
			/// to the given layer.
			/// </summary>
			public zaldaNia.jalsaTro.Algorithms.Node CreateDummyNode(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneKey laneDescriptor)
			{
				// build proxy node
				zaldaNia.jalsaTro.Algorithms.Node dummy = graph.CreateNode();
				graph.SetSize(dummy, 0.0, 0.0);

				if (laneDescriptor == null)
				{
					GetPortInfo(dummy, edge);
				} else
				{
					GetPortInfo(dummy, edge, laneDescriptor);
				}

				layer.Add(dummy);
				return dummy;
			}

			/**
			 * Inserts a new group node layer at the given index.
			 * @param source specifies whether the new layer holds source group nodes.
			 * @param index the position of the new layer.
			 */
			public ILayer CreateLayer(bool source, int index)
			{
				// A source group layer is linked to the layer before it, so index must be at least
				// 1.
				if (source)
				{
					if (index <= 0)
					{
						throw new ArgumentException();
					}
					else
					{
						// After the insert, index - 1 is the layer before the new one; the
						// out-edges of its nodes are split through the new layer.
						ILayer sourceLayer = this.layers.Insert(LayerItemType.SourceGroupNodes, index);
						this.LinkLayer(this.layers.GetRow(index - 1), false, sourceLayer);
						return sourceLayer;
					}
				}
				else
				{
					// Throws ArgumentException unless index is below the current layer count.
					if (index >= this.layers.Size())
					{
						throw new ArgumentException();
					}
					else
					{
						ILayer targetLayer = this.layers.Insert(LayerItemType.TargetGroupNodes, index);
						// The in-edges of the layer at index + 2 after the insert are split
						// through the new target group layer.
						this.LinkLayer(this.layers.GetRow(index + 2), true, targetLayer);
						return targetLayer;
					}
				}
			}

			/// <summary>
			/// Inserts a Label-typed layer at index without a bounds check. The source flag decides
			/// which neighbouring layer's edges are split through it and whether out-edges or
			/// in-edges are used.
			/// </summary>
			public ILayer GetLayer(bool source, int index)
			{
				if (source)
				{
					ILayer sourceLayer = this.layers.Insert(LayerItemType.Label, index);
					this.LinkLayer(this.layers.GetRow(index - 1), true, sourceLayer);
					return sourceLayer;
				}
				else
				{
					ILayer targetLayer = this.layers.Insert(LayerItemType.Label, index);
					this.LinkLayer(this.layers.GetRow(index + 2), false, targetLayer);
					return targetLayer;
				}
			}

			/**
			 * Removes the given layer and reroutes the edges of its nodes.
			 */
			public void ConfigureLayer(ILayer layer, bool useInEdges)
			{
				this.RemoveLayer(layer, useInEdges);
			}

			private void RemoveLayer(ILayer layer, bool useInEdges)
			{
				// The layer leaves the layer list first, so RemoveBendNode receives the updated
				// list for each of the layer's nodes.
				this.layers.Remove(layer.Index);

				LinkedNode cell = layer.List.FirstCell;
				while (cell != null)
				{
					Node node = (zaldaNia.jalsaTro.Algorithms.Node) cell.Info;
					this.portHandler.RemoveBendNode(this.graph, this.layers, node, this.itemData, this);
					cell = cell.Previous();
				}
			}

			/// <summary>
			/// For each node of sourceLayer, its out-edges or in-edges are sorted with a
			/// LayerSpanComparer and then split one by one through newLayer. The edges are copied
			/// into an array first, because SplitEdge rewires and removes them.
			/// </summary>
			private void LinkLayer(ILayer sourceLayer, bool useOutEdges, ILayer newLayer)
			{
				if (useOutEdges)
				{
					// Each direction has its own comparer field. It is created on first use and
					// reused afterwards.
					if (this.distanceComparer == null)
					{
						this.distanceComparer = new OrderingState.LayerSpanComparer(this.graph, this.layers, this.itemData, true);
					}

					LinkedNode cell = sourceLayer.List.FirstCell;
					while (cell != null)
					{
						Node node = (zaldaNia.jalsaTro.Algorithms.Node) cell.Info;
						node.SortOutEdges(this.distanceComparer);

						Edge[] outEdges = new EdgeList(node.CreateOutEdgeCursor()).ToEdgeArray();

						for (int edgeIndex = 0; edgeIndex < outEdges.Length; edgeIndex++)
						{
							this.SplitEdge(outEdges[edgeIndex], newLayer, useOutEdges);
						}
						cell = cell.Previous();
					}
				}
				else
				{
					if (this.edgeComparer == null)
					{
						this.edgeComparer = new OrderingState.LayerSpanComparer(this.graph, this.layers, this.itemData, false);
					}

					LinkedNode cell = sourceLayer.List.FirstCell;
					while (cell != null)
					{
						Node node = (zaldaNia.jalsaTro.Algorithms.Node) cell.Info;
						node.SortInEdges(this.edgeComparer);

						Edge[] inEdges = new EdgeList(node.CreateInEdgeCursor()).ToEdgeArray();
						for (int edgeIndex = 0; edgeIndex < inEdges.Length; edgeIndex++)
						{
							this.SplitEdge(inEdges[edgeIndex], newLayer, useOutEdges);
						}
						cell = cell.Previous();
					}
				}
			}

			/// <summary>
			/// A dummy that follows a group border node gets the lane of that group's top
			/// (GroupBegin) or bottom (GroupEnd). Any other dummy gets its lane from GetPortInfo.
			/// </summary>
			private Node CreateLaneDummyNode(ILayer layer, Edge edge)
			{
				INodeInfo sourceInfo = (INodeInfo) this.nodeInfoMap.Get(edge.Source);
				if (sourceInfo.Type == NodeKind.GroupBegin)
				{
					Node groupNode = sourceInfo.GroupNode;
					LaneKey lane = this.groupHandler.GetGroupTopData(groupNode);
					return CreateDummyNode(layer, edge, lane);
				}
				else if (sourceInfo.Type == NodeKind.GroupEnd)
				{
					Node groupNode = sourceInfo.GroupNode;
					LaneKey lane = this.groupHandler.GetGroupBottomData(groupNode);
					return CreateDummyNode(layer, edge, lane);
				}
				else
				{
					return CreateDummyNode(layer, edge);
				}
			}

			/// <summary>
			/// Inserts one dummy in layer into edge. If either end is already a bend dummy, the
			/// edge is part of a chain. The new dummy then represents the chain's original edge
			/// (AssociatedEdge), the current edge is moved onto the dummy, and ReconnectEdge adds
			/// the other piece. Otherwise the edge is replaced by two new pieces and removed.
			/// </summary>
			private void SplitEdge(Edge edge, ILayer layer, bool useOutEdges)
			{
				INodeInfo sourceInfo = (INodeInfo) this.nodeInfoMap.Get(edge.Source);
				INodeInfo targetInfo = (INodeInfo) this.nodeInfoMap.Get(edge.Target);

				bool sourceIsBend = sourceInfo.Type == NodeKind.Bend;
				bool targetIsBend = targetInfo.Type == NodeKind.Bend;

				if (sourceIsBend)
				{
					if (targetIsBend)
					{
						zaldaNia.jalsaTro.Algorithms.Node dummy = this.CreateLaneDummyNode(layer, sourceInfo.AssociatedEdge);
						zaldaNia.jalsaTro.Algorithms.Node target = edge.Target;
						// The edge is re-anchored after its previous out-edge, or before the next
						// one when it is first, so the source keeps its out-edge order.
						Edge prevOut = edge.PrevOutEdge;
						if (prevOut != null)
						{
							this.graph.ChangeEdge(edge, edge.Source, prevOut, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After, dummy, null, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After);
						}
						else
						{
							this.graph.ChangeEdge(edge, edge.Source, edge.NextOutEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before, dummy, null, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After);
						}
						this.ReconnectEdge(dummy, target, edge, false, false);
					}
					else
					{
						zaldaNia.jalsaTro.Algorithms.Node dummy = this.CreateLaneDummyNode(layer, sourceInfo.AssociatedEdge);
						zaldaNia.jalsaTro.Algorithms.Node source = edge.Source;
						Edge prevIn = edge.PrevInEdge;
						if (prevIn != null)
						{
							// Same ordering rule on the target's in-edge list, since here the
							// target end stays fixed and the source moves to the dummy.
							this.graph.ChangeEdge(edge, dummy, null, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After, edge.Target, edge.PrevInEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After);
						}
						else
						{
							this.graph.ChangeEdge(edge, dummy, null, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After, edge.Target, edge.NextInEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before);
						}
						this.ReconnectEdge(source, dummy, edge, false, false);
					}
				}
				else if (targetIsBend)
				{
					zaldaNia.jalsaTro.Algorithms.Node dummy = this.CreateLaneDummyNode(layer, targetInfo.AssociatedEdge);
					zaldaNia.jalsaTro.Algorithms.Node target = edge.Target;
					Edge prevOut = edge.PrevOutEdge;
					if (prevOut != null)
					{
						this.graph.ChangeEdge(edge, edge.Source, prevOut, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After, dummy, null, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After);
					}
					else
					{
						this.graph.ChangeEdge(edge, edge.Source, edge.NextOutEdge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before, dummy, null, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After);
					}
					this.ReconnectEdge(dummy, target, edge, false, false);
				}
				else
				{
					// GetEdgeLayoutInfo stored this record in edgeMap; its Type decides between a
					// lane dummy and a group border node.
					IEdgeData edgeData = (IEdgeData) this.edgeMap.Get(edge);

					zaldaNia.jalsaTro.Algorithms.Node dummy = null;
					if (edgeData.Type != EdgeKind.BorderEdge)
					{
						dummy = this.CreateLaneDummyNode(layer, edge);
						Edge connector = this.ReconnectEdge(edge.Source, dummy, edge, true, false);
						// The first new piece is moved right after the original in the source's
						// out-edge order, so it takes the original's place once that is removed.
						this.graph.ChangeEdge(connector, connector.Source, edge, zaldaNia.jalsaTro.Algorithms.RelativePlacement.After, connector.Target, null, zaldaNia.jalsaTro.Algorithms.RelativePlacement.Before);
						this.ReconnectEdge(dummy, edge.Target, edge, false, true);
					} else
					{
						// The border node gets the source's group and node kind. CreateTypedNode
						// does not add the node to a layer, so that happens here.
						dummy = CreateTypedNode(sourceInfo.GroupNode, layer, (sbyte) sourceInfo.Type);
						layer.Add(dummy);

						CreateEdge(edge.Source, dummy);
						CreateEdge(dummy, edge.Target);
					}

					// The original edge is removed only after both replacement pieces exist.
					this.graph.RemoveEdge(edge);
				}
			}

			public IEdgeData GetEdgeRoutingInfo(zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				throw new System.NotSupportedException();
			}

			public IEdgeData GetEdgeLabelInfo(zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				throw new System.NotSupportedException();
			}

			public INodeInfo GetPortInfo(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				IEdgeData edgeData = this.itemData.GetEdgeData(edge);
				// The lane comes from the context of the edge's target node, or of its source node
				// when the edge data marks it as reversed.
				return GetPortInfo(node, edge, this.itemData.GetNodeData(edgeData.Reversed ? edge.Source : edge.Target).Context);
			}

			public INodeInfo GetPortInfo(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneKey laneDescriptor)
			{
				// Stored in nodeInfoMap, replacing any earlier record for the node.
				INodeInfo info = new GroupedIncrementalLayerer.BendProxy(node, edge, laneDescriptor);
				this.nodeInfoMap.Set(node, info);
				return info;
			}

			/// <summary>
			/// Gathers optional per-edge data, skipping any map that is absent. For endpoints that
			/// groupDp marks as group nodes, candidates and group ids are dropped but port
			/// constraints are kept. The record type depends on what remains. Constraints or
			/// candidates together with group ids give FlippedEdgeState, constraints or candidates
			/// alone give EdgePortState, group ids alone give MirroredEdgeState, and nothing gives
			/// EdgeStateBase. Example: only a source group id leads to MirroredEdgeState.
			/// </summary>
			public IEdgeData GetEdgeLayoutInfo(zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				PortConstraint sourceConstraint = null;
				PortConstraint targetConstraint = null;
				zaldaNia.jalsaTro.Util.ICollection sourceCandidates = null;
				zaldaNia.jalsaTro.Util.ICollection targetCandidates = null;
				object sourceData = null;
				object targetData = null;
				IEdgeData result = null;
				HierarchicIncrementalSettings settings = null;

				if (this.sourcePortConstraints != null)
				{
					sourceConstraint = (PortConstraint) this.sourcePortConstraints.Get(edge);
				}
				
				if (this.targetPortConstraints != null)
				{
					targetConstraint = (PortConstraint) this.targetPortConstraints.Get(edge);
				}
				
				if (this.sourcePortCandidates != null)
				{
					sourceCandidates = zaldaNia.jalsaTro.Algorithms.Util.ListSorter.a(this.sourcePortCandidates.Get(edge));
					if (sourceCandidates != null)
					{
						sourceCandidates = new ObjectList(sourceCandidates);
					}
				}
				
				if (this.targetPortCandidates != null)
				{
					targetCandidates = zaldaNia.jalsaTro.Algorithms.Util.ListSorter.a(this.targetPortCandidates.Get(edge));
					if (targetCandidates != null)
					{
						targetCandidates = new ObjectList(targetCandidates);
					}
				}
				
				if (this.sourceGroupIds != null)
				{
					sourceData = this.sourceGroupIds.Get(edge);
				}
				
				if (this.targetGroupIds != null)
				{
					targetData = this.targetGroupIds.Get(edge);
				}
				
				if (this.auxiliaryData2 != null)
				{
					object o = this.auxiliaryData2.Get(edge);
					// A value of any other type is ignored, and settings stay null.
					if (o is HierarchicIncrementalSettings)
					{
						settings = (HierarchicIncrementalSettings) o;
					}
				}

				zaldaNia.jalsaTro.Algorithms.IDataAccessor groupDp = this.graph.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey);
				if (groupDp != null)
				{
					if (groupDp.GetBool(edge.Source))
					{
						sourceCandidates = null;
						sourceData = null;
					}

					if (groupDp.GetBool(edge.Target))
					{
						targetCandidates = null;
						targetData = null;
					}
				}

				if (sourceConstraint != null || targetConstraint != null || sourceCandidates != null || targetCandidates != null) 
				{ 
					if (sourceData != null || targetData != null) 
					{ 
						result = new GroupedIncrementalLayerer.FlippedEdgeState(edge, settings, sourceData, targetData, sourceConstraint, sourceCandidates, targetConstraint, targetCandidates);
					}
					else
					{
						result = new GroupedIncrementalLayerer.EdgePortState(edge, settings, sourceConstraint, sourceCandidates, targetConstraint, targetCandidates, sourceData, targetData);
					}
				} else if (sourceData != null || targetData != null) 
				{
					result = new GroupedIncrementalLayerer.MirroredEdgeState(settings, sourceData, targetData);
				}
				else
				{
					result = new GroupedIncrementalLayerer.EdgeStateBase(settings);
				}
				
				// Replaces any earlier record for the edge; SplitEdge reads it back from edgeMap.
				edgeMap.Set(edge, result);

				return result;
			}

			/// <summary>
			/// Each auxiliary map is optional, and values of the wrong type are ignored. A new
			/// EdgeCellListProxy is always stored for the node, even when all three parts are null.
			/// </summary>
			public INodeInfo GetNodeInfo(zaldaNia.jalsaTro.Algorithms.Node node)
			{
				HierarchicLayoutSettings groupSettings = null;
				LaneKey lane = null;
				GroupedIncrementalLayerer.HintEntry hint = null;

				if (this.auxiliaryData1 != null)
				{
					object o = this.auxiliaryData1.Get(node);
					if (o is HierarchicLayoutSettings)
					{
						groupSettings = (HierarchicLayoutSettings) o;
					}
				}
				
				if (this.auxiliaryData3 != null)
				{
					object o = this.auxiliaryData3.Get(node);
					if (o is LaneKey)
					{
						lane = (LaneKey) o;
					}
				}
				
				if (this.auxiliaryData4 != null)
				{
					object o = this.auxiliaryData4.Get(node);
					if (o is GroupedIncrementalLayerer.HintEntry)
					{
						hint = (GroupedIncrementalLayerer.HintEntry) o;
					}
				}

				INodeInfo info = new GroupedIncrementalLayerer.EdgeCellListProxy(groupSettings, lane, hint);
				this.nodeInfoMap.Set(node, info);
				return info;
			}

			public INodeInfo CreateBendNodeInfo(zaldaNia.jalsaTro.Algorithms.Node node, double offset, double extent, zaldaNia.jalsaTro.Algorithms.Edge[] edges)
			{
				INodeInfo info = new GroupedIncrementalLayerer.EdgeBundle(offset, extent, edges, null);
				this.nodeInfoMap.Set(node, info);
				return info;
			}

			public INodeInfo SetNodeInfo(zaldaNia.jalsaTro.Algorithms.Node proxyNode, zaldaNia.jalsaTro.Algorithms.Node realNode, zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				return this.SetNodeInfo(proxyNode, realNode, edge, null);
			}

			public INodeInfo SetNodeInfo(zaldaNia.jalsaTro.Algorithms.Node proxyNode, zaldaNia.jalsaTro.Algorithms.Node realNode, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneKey laneDescriptor)
			{
				// The record links the proxy to the real node and edge; it is stored under the
				// proxy node, not the real one.
				INodeInfo info = new GroupedIncrementalLayerer.SideNodeProxy(realNode, edge, laneDescriptor);
				this.nodeInfoMap.Set(proxyNode, info);
				return info;
			}

			public INodeInfo CreateAuxNodeInfoDefault(zaldaNia.jalsaTro.Algorithms.Node proxyNode, zaldaNia.jalsaTro.Algorithms.Node realNode, zaldaNia.jalsaTro.Algorithms.Edge edge)
			{
				// Forwards with a null lane.
				return this.CreateTargetNodeInfo(proxyNode, realNode, edge, null);
			}

			public INodeInfo CreateTargetNodeInfo(zaldaNia.jalsaTro.Algorithms.Node proxyNode, zaldaNia.jalsaTro.Algorithms.Node realNode, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneKey laneDescriptor)
			{
				INodeInfo info = new GroupedIncrementalLayerer.SameLayerSideEdgeProxy(realNode, edge, laneDescriptor);
				this.nodeInfoMap.Set(proxyNode, info);
				return info;
			}

			public INodeInfo CreateEndpointNodeInfo(bool isSource, zaldaNia.jalsaTro.Algorithms.Node proxyNode, zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.Node realNode, zaldaNia.jalsaTro.Algorithms.Edge realEdge)
			{
				INodeInfo info;
				if (isSource)
				{
					// The context comes from the opposite end of the edge: the target for a source
					// proxy, and the source for a target proxy.
					info = new GroupedIncrementalLayerer.SourceBackloopEdgeProxy(edge, realEdge, realNode, this.itemData.GetNodeData(edge.Target).Context);
				}
				else
				{
					info = new GroupedIncrementalLayerer.TargetBackloopEdgeProxy(edge, realEdge, realNode, this.itemData.GetNodeData(edge.Source).Context);
				}
				this.nodeInfoMap.Set(proxyNode, info);
				return info;
			}

			public zaldaNia.jalsaTro.Algorithms.Node CreateTypedNode(zaldaNia.jalsaTro.Algorithms.Node groupNode, ILayer layer, sbyte type)
			{
				zaldaNia.jalsaTro.Algorithms.Node node = graph.CreateNode();
				// Unit size, unlike the zero-size proxies and dummies above.
				graph.SetSize(node, 1.0, 1.0);
				LaneKey lane = null;
				INodeInfo info;

				// Only GroupEnd and GroupBegin get a lane; any other kind keeps null.
				if (type == (sbyte)NodeKind.GroupEnd)
				{
					lane = this.groupHandler.GetGroupBottomData(groupNode);
				} 
				else if (type == (sbyte)NodeKind.GroupBegin)
				{
					lane = this.groupHandler.GetGroupTopData(groupNode);
				}
				info = new GroupedIncrementalLayerer.TypedEdgeCellProxy(lane, groupNode, layer, type);
				this.nodeInfoMap.Set(node, info);

				// The node is registered as a border of the group but not added to a layer;
				// callers such as SplitEdge do that.
				this.groupHandler.GetGroupNodeData(groupNode).AddBorder(node);

				return node;
			}

			public zaldaNia.jalsaTro.Algorithms.Node CreateNode()
			{
				zaldaNia.jalsaTro.Algorithms.Node node = graph.CreateNode();
				graph.SetSize(node, 1.0, 1.0);

				// A group-layer dummy with no further data. It is not added to any layer here.
				INodeInfo info = new GroupedIncrementalLayerer.EdgeBundleBase((sbyte) NodeKind.GroupLayerDummy, null, null, null);
				this.nodeInfoMap.Set(node, info);

				return node;
			}

			public zaldaNia.jalsaTro.Algorithms.Node CreateGroupNode(ILayer layer, object groupId)
			{
				zaldaNia.jalsaTro.Algorithms.Node node = graph.CreateNode();
				graph.SetSize(node, 0.0, 0.0);
				// Whether the group record describes the source side follows from the layer type,
				// which CreateLayer sets to SourceGroupNodes for source layers.
				this.GetGroupInfo(node, groupId, layer.Type == LayerItemType.SourceGroupNodes);
				layer.Add(node);
				return node;
			}
		}
	}
}
