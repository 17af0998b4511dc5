/*
 * Finds the nodes and edges that must be placed again in an incremental hierarchic layout, hides
 * them, and records them in ChangeSet buffers that ApplyCollectedChanges reads to restore them.
 * CollectIncrementalChanges runs four marking passes over every layer with one shared node map,
 * and each pass reads the marks set by earlier passes. It then hides marked nodes and their edges
 * and hands the layer edges to the GroupLayeringManager. CollectGroupChanges and
 * CollectUnmarkedChanges sort items by the typeCode of their HintEntry into the buffers.
 * AssignLayerIndices and AssignSequenceNumbers write final layer and sequence values, skipping
 * source and target group node layers.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class GroupedIncrementalLayerer : MultiStageLayouter
	{
		/// <summary>
		/// Marks nodes to crop, hides them and their edges, and removes them from the layer lists.
		/// Hidden edges go to PathBuffer and removed nodes go to EdgeBuffer.
		/// </summary>
		private ChangeSet CollectIncrementalChanges(LayoutGraph graph,
														ILayerList layers,
														IItemDataProvider ldp,
														IDataAccessor hints,
														GroupLayeringManager grouping)
		{
			ChangeSet result = new ChangeSet();
			// True means cropped. Marks only accumulate: no pass clears one, and the map is
			// disposed just before returning.
			INodeMap isCroppedNode = graph.CreateNodeMap();
			// First pass marks Normal nodes aligned to be placed incrementally. Every pass walks a
			// layer from FirstCell by following Previous().
			for(int i = 0; i < layers.Size(); i++)
			{
				ILayer layer = layers.GetRow(i);
				DoublyLinkedList nodes = layer.List;
				for(LinkedNode it = nodes.FirstCell; it != null; it = it.Previous())
				{
					Node v = (Node) it.Info;
					INodeInfo data = ldp.GetNodeData(v);
					if(data.Type == NodeKind.Normal
						&& (data.Alignment.Type == PlacementMode.LayerIncrementally
							|| data.Alignment.Type == PlacementMode.SequenceIncrementally))
					{
						isCroppedNode.SetBool(v, true);
					}
				}
			}
			// Proxy marks depend on the Normal nodes marked in the first pass, so this pass must
			// come second.
			for(int i = 0; i < layers.Size(); i++)
			{
				ILayer layer = layers.GetRow(i);
				DoublyLinkedList nodes = layer.List;
				for(LinkedNode it = nodes.FirstCell; it != null; it = it.Previous())
				{
					Node v = (Node) it.Info;
					if(IsBackloopProxyMarked(v, ldp.GetNodeData(v), ldp, hints, isCroppedNode))
					{
						isCroppedNode.SetBool(v, true);
					}
				}
			}
			// Group nodes are marked only once the proxies and normal nodes they connect through
			// are known.
			for(int i = 0; i < layers.Size(); i++)
			{
				ILayer layer = layers.GetRow(i);
				DoublyLinkedList nodes = layer.List;
				for(LinkedNode it = nodes.FirstCell; it != null; it = it.Previous())
				{
					Node v = (Node) it.Info;
					if(IsSourceGroupConnected(v, ldp.GetNodeData(v), ldp, hints, isCroppedNode))
					{
						isCroppedNode.SetBool(v, true);
					}
				}
			}
			// The last pass covers bend, proxy and same-layer center nodes, which look at marks on
			// the ends of their associated edges.
			for(int i = 0; i < layers.Size(); i++)
			{
				ILayer layer = layers.GetRow(i);
				DoublyLinkedList nodes = layer.List;
				for(LinkedNode it = nodes.FirstCell; it != null; it = it.Previous())
				{
					Node v = (Node) it.Info;
					if(IsNodeMarkedForLayer(v, ldp.GetNodeData(v), ldp, hints, isCroppedNode))
					{
						isCroppedNode.SetBool(v, true);
					}
				}
			}
			// The grouping manager receives the complete marks before any edge is hidden.
			grouping.ResolveIncrementalEdges(layers, isCroppedNode);
			for(var ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				Edge edge = ec.Edge;
				if(isCroppedNode.GetBool(edge.Source) || isCroppedNode.GetBool(edge.Target))
				{
					graph.Hide(edge);
					result.PathBuffer.Add(edge);
				}
			}
			// Nodes are taken out of both the graph and their layer's list; restoring them later
			// uses the Layer value in their node data.
			for(int i = 0; i < layers.Size(); i++)
			{
				ILayer layer = layers.GetRow(i);
				DoublyLinkedList nodes = layer.List;
				for(LinkedNode it = nodes.FirstCell; it != null; it = it.Previous())
				{
					Node v = (Node) it.Info;
					if(isCroppedNode.GetBool(v))
					{
						for(Edge edge = v.FirstInEdge; edge != null; edge = edge.NextInEdge)
						{
							graph.Hide(edge);
							result.PathBuffer.Add(edge);
						}
						for(Edge edge = v.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
						{
							graph.Hide(edge);
							result.PathBuffer.Add(edge);
						}
						graph.Hide(v);
						nodes.RemoveCell(it);
						result.EdgeBuffer.Add(v);
					}
				}
			}
			// Edges with a hint are hidden even when neither end is marked.
			for(var ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				Edge edge = ec.Edge;
				if(hints.Get(edge) != null)
				{
					graph.Hide(edge);
					result.PathBuffer.Add(edge);
				}
			}
			// Runs only after all hiding, so it sees the reduced layers.
			grouping.ApplyLayerEdges(layers);
			graph.DisposeNodeMap(isCroppedNode);
			return result;
		}

		/// <summary>
		/// For a source group node, returns true if it is already marked, or if it has at least one
		/// in-edge and every in-edge is marked. Target group nodes use the same rule on out-edges.
		/// Every other node kind returns false.
		/// </summary>
		private static bool IsSourceGroupConnected(Node v, INodeInfo data, IItemDataProvider ldp, IDataAccessor hints, INodeMap marked)
		{
			if(data.Type == NodeKind.SourceGroupNode)
			{
				if(marked.GetBool(v))
				{
					return true;
				}
				// Stays false when there are no in-edges, so a group node without edges is never
				// reported as connected.
				bool connected = false;
				for(Edge edge = v.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					bool edgeMarked = marked.GetBool(edge.Source);
					if(!edgeMarked)
					{
						// If the direct neighbour is unmarked, the associated edge counts as
						// marked in three cases: its target is marked, its source group node is
						// connected (checked recursively), or it has a hint.
						Edge associated = ldp.GetEdgeData(edge).AssociatedEdge;
						edgeMarked = marked.GetBool(associated.Target)
							|| IsSourceGroupConnected(associated.Source, ldp.GetNodeData(associated.Source), ldp, hints, marked)
							|| hints.Get(associated) != null;
					}
					if(!edgeMarked)
					{
						// A single unmarked in-edge is enough to reject the node.
						return false;
					}
					connected = true;
				}
				return connected;
			}
			if(data.Type == NodeKind.TargetGroupNode)
			{
				if(marked.GetBool(v))
				{
					return true;
				}
				bool connected = false;
				for(Edge edge = v.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					bool edgeMarked = marked.GetBool(edge.Target);
					if(!edgeMarked)
					{
						Edge associated = ldp.GetEdgeData(edge).AssociatedEdge;
						edgeMarked = marked.GetBool(associated.Source)
							|| IsSourceGroupConnected(associated.Target, ldp.GetNodeData(associated.Target), ldp, hints, marked)
							|| hints.Get(associated) != null;
					}
					if(!edgeMarked)
					{
						return false;
					}
					connected = true;
				}
				return connected;
			}
			return false;
		}

		/// <summary>
		/// True for a backloop proxy whose associated node or either associated edge end is marked,
		/// or when a hint exists on its edge or on that edge's associated edge.
		/// </summary>
		private static bool IsBackloopProxyMarked(Node v, INodeInfo data, IItemDataProvider ldp, IDataAccessor hints, INodeMap marked)
		{
			if(data.Type != NodeKind.SourceBackloopProxy && data.Type != NodeKind.TargetBackloopProxy)
			{
				return false;
			}
			Edge edge = data.AssociatedEdge;
			if(marked.GetBool(data.AssociatedNode) || marked.GetBool(edge.Source) || marked.GetBool(edge.Target))
			{
				return true;
			}
			if(hints.Get(edge) != null)
			{
				return true;
			}
			// Missing edge data or a missing associated edge yields false instead of a lookup.
			var edgeData = ldp.GetEdgeData(edge);
			return edgeData != null && edgeData.AssociatedEdge != null && hints.Get(edgeData.AssociatedEdge) != null;
		}

		/// <summary>
		/// Decides, by node kind, whether a helper node follows a cropped node or a hinted edge;
		/// unknown kinds return false.
		/// </summary>
		private static bool IsNodeMarkedForLayer(Node v, INodeInfo data, IItemDataProvider ldp, IDataAccessor hints, INodeMap marked)
		{
			switch(data.Type)
			{
				case NodeKind.Bend:
				{
					Edge edge = data.AssociatedEdge;
					if(hints.Get(edge) != null)
					{
						return true;
					}
					return marked.GetBool(edge.Source) || marked.GetBool(edge.Target);
				}
				case NodeKind.SourceBackloopProxy:
				{
					// Because of the cast, any non-null hint stored for the associated edge must
					// be a HintEntry.
					if(marked.GetBool(data.AssociatedNode) || (HintEntry) hints.Get(data.AssociatedEdge) != null)
					{
						return true;
					}
					// Falls back to the source end of the first same-layer edge; the target proxy
					// below uses the target end.
					return marked.GetBool(((Edge) data.FirstSameLayerEdgeCell.Info).Source);
				}
				case NodeKind.TargetBackloopProxy:
				{
					if(marked.GetBool(data.AssociatedNode) || (HintEntry) hints.Get(data.AssociatedEdge) != null)
					{
						return true;
					}
					return marked.GetBool(((Edge) data.FirstSameLayerEdgeCell.Info).Target);
				}
				case NodeKind.SameLayerCenterNode:
				{
					if(hints.Get(data.AssociatedEdge) != null)
					{
						return true;
					}
					// Checks the first same-layer edge cell, then the cell reached by Previous().
					// Each one counts if it has a hint or if its far end from v is marked.
					LinkedNode cell = data.FirstSameLayerEdgeCell;
					Edge edge = (Edge) cell.Info;
					if((HintEntry) hints.Get(edge) != null || marked.GetBool(edge.GetOpposite(v)))
					{
						return true;
					}
					cell = cell.Previous();
					edge = (Edge) cell.Info;
					return (HintEntry) hints.Get(edge) != null || marked.GetBool(edge.GetOpposite(v));
				}
				default:
					return false;
			}
		}

		/// <summary>
		/// Nodes are restored before edges so that each edge's end nodes are back in the graph when
		/// it is unhidden.
		/// </summary>
		private void ApplyCollectedChanges(ChangeSet changes,
			IDataWriter insertedMap,
			LayoutGraph graph,
			ILayerList layers,
			IItemDataProvider ldp)
		{
			for(int i = 0; i < changes.EdgeBuffer.Count; i++)
			{
				Node v = (Node) changes.EdgeBuffer.Get(i);
				// Nodes already in the graph are skipped, so no node is added to its layer twice.
				if(!graph.Contains(v))
				{
					graph.Unhide(v);
					layers.GetRow(ldp.GetNodeData(v).Layer).Add(v);
					insertedMap.SetBool(v, true);
				}
			}
			for(int i = 0; i < changes.PathBuffer.Count; i++)
			{
				Edge edge = (Edge) changes.PathBuffer.Get(i);
				graph.Unhide(edge);
				// Clearing the points drops stale bends from before the nodes were removed.
				graph.GetLayout(edge).ClearPoints();
			}
		}

		///<summary>
		/// Writes the index of each regular layer to the data provider registered
		/// under <see cref="LayerValueHolderDpKey"/>.
		///</summary>
		protected virtual void AssignLayerIndices(LayoutGraph graph, ILayerList layers)
		{
			IDataAccessor layerMap = graph.GetDataProvider(LayerValueHolderDpKey);
			if(layerMap != null)
			{
				bool hasIntLayerMap = layerMap is IDataWriter;

				// Counts only regular layers. For example, layers [source group, normal, normal,
				// target group] receive indices 0 and 1.
				int interval = 0;

				for( int i = 0; i < layers.Size(); i++)
				{
					ILayer layer = layers.GetRow(i);
					if(layer.Type == LayerItemType.SourceGroupNodes || layer.Type == LayerItemType.TargetGroupNodes)
					{
						continue;
					}
					LinkedNode it = layer.List.FirstCell;
					while(it != null)
					{
						Node v = (Node) it.Info;
						if(hasIntLayerMap)
						{
							((IDataWriter)layerMap).SetInt(v, interval);
						}
						else 
						{
							object elem = layerMap.Get(v);
							// Values that are not IRankable are left unchanged.
							if(elem is IRankable)
							{
								((IRankable)elem).Value = interval;
							}
						}
						it = it.Previous();
					}
					interval++;
				}
			}
		}

		///<summary>
		/// Writes the position of each regular node within its layer to the data provider
		/// registered under <see cref="SequenceValueHolderDpKey"/>.
		///</summary>
		protected virtual void AssignSequenceNumbers(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
			IDataAccessor sequenceMap = graph.GetDataProvider(SequenceValueHolderDpKey);
			if(sequenceMap != null)
			{
				bool hasIntSequenceMap = sequenceMap is IDataWriter;
				for( int i = 0; i < layers.Size(); i++)
				{
					ILayer layer = layers.GetRow(i);
					if(layer.Type == LayerItemType.SourceGroupNodes || layer.Type == LayerItemType.TargetGroupNodes)
					{
						continue;
					}
					// Numbers only Normal nodes. Layer [Normal a, Bend b, Normal c] gives a=0 and
					// c=1.
					int index = 0;
					LinkedNode it = layer.List.FirstCell;
					while(it != null)
					{
						Node v = (Node) it.Info;
						INodeInfo data = ldp.GetNodeData(v);
						if(data.Type == NodeKind.Normal)
						{
							if(hasIntSequenceMap)
							{
								((IDataWriter)sequenceMap).SetInt(v, index);
								index++;
							}
							else
							{
								object elem = sequenceMap.Get(v);
								if(elem is IRankable)
								{
									((IRankable)elem).Value = index;
									index++;
								}
							}
						}
						it = it.Previous();
					}
				}
			}
		}

		/// <summary>
		/// Uses the HintEntry typeCode in insertedMap. With code 0, non-group nodes are hidden
		/// along with every edge. With code 1, nodes stay visible and only their uncut edges are
		/// hidden. Hinted uncut edges are then sorted by code.
		/// </summary>
		private ChangeSet CollectGroupChanges(LayoutGraph graph,
									 IDataAccessor insertedMap,
									 GroupLayeringManager grouping,
									 IDataAccessor cutMap)
		{
			ChangeSet result = new ChangeSet();
			// With no insertedMap the result is an empty ChangeSet and nothing is hidden.
			if(insertedMap != null)
			{
				var eids = graph.CreateNodeCursor();
				while(eids.Ok)
				{
					Node v = eids.Node;
					if(grouping == null || !grouping.IsGroupNode(v))
					{
						var data = (HintEntry) insertedMap.Get(v);
						if(data != null)
						{
							// Type codes other than 0 and 1 are ignored.
							if(data.typeCode == 0)
							  result.NodeBuffer.Add(v);
							else if(data.typeCode == 1)
							  result.EdgeBuffer.Add(v);
						}
					}
					eids.Next();
				}
				for(int i = 0; i < result.NodeBuffer.Count; i++)
				{
					var node = (Node) result.NodeBuffer.Get(i);
					var ia = node.CreateEdgeCursor();
					while(ia.Ok)
					{
						var edge = ia.Edge;
						result.LayerBuffer.Add(edge);
						graph.Hide(edge);
						ia.Next();
					}
					graph.Hide(node);
				}
				// These nodes stay visible; only edges not set in cutMap are hidden and go to
				// PathBuffer.
				for(int i = 0; i < result.EdgeBuffer.Count; i++)
				{
					var node = (Node) result.EdgeBuffer.Get(i);
					var ia = node.CreateEdgeCursor();
					while(ia.Ok)
					{
						var edge = ia.Edge;
						if(!cutMap.GetBool(edge))
						{
							result.PathBuffer.Add(edge);
							graph.Hide(edge);
						}
						ia.Next();
					}
				}
				// Edges with code 1 go to PathBuffer; every other code goes to LayerBuffer.
				var eie = graph.CreateEdgeCursor();
				while(eie.Ok)
				{
					var edge = eie.Edge;
					var edgeData = (HintEntry) insertedMap.Get(edge);
					if(!cutMap.GetBool(edge) && edgeData != null)
					{
						if(edgeData.typeCode == 1)
						  result.PathBuffer.Add(edge);
						else
						  result.LayerBuffer.Add(edge);
						graph.Hide(edge);
					}
					eie.Next();
				}
			}
			return result;
		}

		/// <summary>
		/// Like CollectGroupChanges, but with no group filter and no cut edges: code-0 nodes are
		/// hidden with all their edges, and hinted edges without code 1 are hidden.
		/// </summary>
		internal ChangeSet CollectUnmarkedChanges(
			LayoutGraph graph, 
			IDataAccessor insertedMap)
		{
			ChangeSet result = new ChangeSet();
			if(insertedMap != null)
			{
				var eids = graph.CreateNodeCursor();
				while(eids.Ok)
				{
					Node v = eids.Node;
					var data = (HintEntry)insertedMap.Get(v);
					if(data != null && data.typeCode == 0)
					{
						result.NodeBuffer.Add(v);
					}
					eids.Next();
				}
				for(int i = 0; i < result.NodeBuffer.Count; i++)
				{
					var node = (Node) result.NodeBuffer.Get(i);
					var ia = node.CreateEdgeCursor();
					while(ia.Ok)
					{
						var edge = ia.Edge;
						result.LayerBuffer.Add(edge);
						graph.Hide(edge);
						ia.Next();
					}
					graph.Hide(node);
				}
				var eie = graph.CreateEdgeCursor();
				while(eie.Ok)
				{
					var edge = eie.Edge;
					var edgeData = (HintEntry)insertedMap.Get(edge);
					// Edges with code 1 stay visible here.
					if(edgeData != null && edgeData.typeCode != 1)
					{
						result.LayerBuffer.Add(edge);
						graph.Hide(edge);
					}
					eie.Next();
				}
			}
			return result;
		}
	}
}
