/*
 * Builds and holds the lookup tables that a multi-page layout uses to relate page-graph elements
 * back to the input graph. The constructor walks the input graph once. It reads node, label and
 * edge ids from the graph's data providers and stores an id-to-element map, a page-info record for
 * each node and edge, and a key for each label. After SetGraph has set the working graph,
 * CreateNode and CreateEdge make elements there. AssignDataElementId ties each new element to the
 * input element, or the earlier copy, that it stands for. The label add and remove methods change
 * labels only on elements that belong to an EmptyLayoutGraph.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Multipage;
using zaldaNia.jalsaTro.Layout.Random;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
		/// <summary>
		/// Serves the info-provider lookups straight from its own maps, so each getter returns null
		/// for an element or label that has no stored entry.
		/// </summary>
		public class MultipageContext : IMultipageInfoProvider
	{
		/// <summary>
		/// Page-info record for each input edge, set in the constructor and read through
		/// GetEdgePageInfo.
		/// </summary>
		private zaldaNia.jalsaTro.Algorithms.IEdgeMap edgePageInfos;

		private zaldaNia.jalsaTro.Algorithms.INodeMap nodePageInfos;

		/// <summary>
		/// Maps a node label object to its key; edgeLabelKeys does the same for edge labels.
		/// </summary>
		private DataMap nodeLabelKeys;

		private DataMap edgeLabelKeys;

		/// <summary>
		/// Id to input node. The nodes map below instead holds elements added through RegisterNode.
		/// </summary>
		private DataMap originalNodes;

		private DataMap nodes;

		private DataMap edges;

		private DataMap originalEdges;

		private LayoutGraph graph;

		/// <summary>
		/// Maps each element created with a data element id to that id, and is also searched by
		/// GetSourceId.
		/// </summary>
		private DataMap dataElementIds;

		private MultiPageLayouter layouter;

		internal MultipageContext(LayoutGraph graph, MultiPageLayouter layouter)
		{
			this.layouter = layouter;
			this.dataElementIds = new DataMap();
			this.nodePageInfos = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateNodeMap();
			this.nodeLabelKeys = new DataMap();
			this.originalNodes = new DataMap();
			this.nodes = new DataMap();
			this.edges = new DataMap();
			// The hierarchy is needed only to flag group nodes in the records, so it is disposed
			// once the node loop ends.
			GroupHierarchy hierarchy = new GroupHierarchy(graph);
			// The node id, node label id, edge id and edge label id providers are dereferenced
			// without a null check, so they must be registered; the cluster id provider is
			// optional.
			IDataAccessor nodeIds = graph.GetDataProvider(MultiPageLayouter.NodeIdDpKey);
			IDataAccessor nodeLabelIds = graph.GetDataProvider(MultiPageLayouter.NodeLabelIdDpKey);
			IDataAccessor nodeClusterIds = graph.GetDataProvider(MultiPageLayouter.NodeClusterIdDpKey);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				object nodeId = nodeIds.Get(node);
				// If two nodes share an id, the later node overwrites the earlier one in this map.
				this.originalNodes.Put(nodeId, node);
				object id = null;
				if (nodeClusterIds != null)
				{
					id = nodeClusterIds.Get(node);
				}
				// The cluster id stays null when no cluster provider is registered.
				SetInfo(node, (INodePageInfo)new MultiPageLayouter.NodeRecord(node, nodeId, hierarchy.IsGroupNode(node), id, this));
				INodeWithLabels[] nodeLabels = graph.GetNodeLabelLayouts(node);
				for (int i = 0; i < nodeLabels.Length; i++)
				{
					SetInfo(nodeLabels[i], (INodeKey)new MultiPageLayouter.NodeLabelKey(nodeLabels[i], nodeLabelIds.Get(nodeLabels[i])));
				}
				nodeCursor.Next();
			}
			hierarchy.Dispose();
			this.edgePageInfos = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateEdgeMap();
			this.edgeLabelKeys = new DataMap();
			this.originalEdges = new DataMap();
			IDataAccessor edgeIds = graph.GetDataProvider(MultiPageLayouter.EdgeIdDpKey);
			IDataAccessor edgeLabelIds = graph.GetDataProvider(MultiPageLayouter.EdgeLabelIdDpKey);
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				object edgeId = edgeIds.Get(edge);
				this.originalEdges.Put(edgeId, edge);
				// Each edge record gets the edge, its id, the value 0 and this context.
				SetInfo(edge, (IEdgePageInfo)new MultiPageLayouter.EdgeRecord(edge, edgeIds.Get(edge), 0, this));
				ILabelLayout[] edgeLabels = graph.GetEdgeLabelLayouts(edge);
				for (int j = 0; j < edgeLabels.Length; j++)
				{
					SetInfo(edgeLabels[j], (IEdgeKey)new MultiPageLayouter.EdgeLabelKey(edgeLabels[j], edgeLabelIds.Get(edgeLabels[j])));
				}
				edgeCursor.Next();
			}
		}

		/// <summary>
		/// Graph is null until SetGraph runs, so this call and CreateNode need SetGraph to come
		/// first. A null id leaves the new element unlinked.
		/// </summary>
		public virtual Edge CreateEdge(Node source, Node target, object sameDataElementId)
		{
			zaldaNia.jalsaTro.Algorithms.Edge edge = Graph.CreateEdge(source, target);
			if (sameDataElementId != null)
			{
				AssignDataElementId(edge, sameDataElementId);
			}
			return edge;
		}

		public virtual Node CreateNode(object sameDataElementId)
		{
			Node node = Graph.CreateNode();
			if (sameDataElementId != null)
			{
				AssignDataElementId(node, sameDataElementId);
			}
			return node;
		}

		public virtual void AddNodeLabel(INodeWithLabels label, Node labeledElement)
		{
			// On any other graph type the call does nothing.
			if (labeledElement.Graph is EmptyLayoutGraph)
			{
				INodeWithLabels[] labels = ((EmptyLayoutGraph)labeledElement.Graph).GetLabelLayouts(labeledElement);
				// The labels array is rebuilt one entry longer. With two labels, the new array has
				// three slots and the added label sits at index 2.
				INodeWithLabels[] newLabels = new INodeWithLabels[labels.Length + 1];
				Array.Copy(labels, 0, newLabels, 0, labels.Length);
				newLabels[labels.Length] = label;
				((EmptyLayoutGraph)labeledElement.Graph).SetLabelLayouts(labeledElement, newLabels);
			}
		}

		public virtual void AddEdgeLabel(ILabelLayout label, Edge labeledElement)
		{
			if (labeledElement.Graph is EmptyLayoutGraph)
			{
				ILabelLayout[] labels = ((EmptyLayoutGraph)labeledElement.Graph).GetLabelLayouts(labeledElement);
				ILabelLayout[] newLabels = new ILabelLayout[labels.Length + 1];
				Array.Copy(labels, 0, newLabels, 0, labels.Length);
				newLabels[labels.Length] = label;
				((EmptyLayoutGraph)labeledElement.Graph).SetLabelLayouts(labeledElement, newLabels);
			}
		}

		/// <summary>
		/// Unlike the add methods, this returns false both when nothing matched and when the graph
		/// is not an EmptyLayoutGraph.
		/// </summary>
		public virtual bool RemoveNodeLabel(INodeWithLabels label, Node labeledElement)
		{
			bool result = false;
			if (labeledElement.Graph is EmptyLayoutGraph)
			{
				INodeWithLabels[] labels = ((EmptyLayoutGraph)labeledElement.Graph).GetLabelLayouts(labeledElement);
				DoublyLinkedList remaining = new DoublyLinkedList();
				for (int i = 0; i < labels.Length; i++)
				{
					// Removal compares with Equals and drops every matching entry. The result is
					// true when at least one label was removed.
					if (!labels[i].Equals(label))
					{
						remaining.Add(labels[i]);
					}
					else
					{
						result = true;
					}
				}
				INodeWithLabels[] newLabels = new INodeWithLabels[remaining.Count];
				int index = 0;
				zaldaNia.jalsaTro.Algorithms.ICursor cursor = remaining.Cursor();
				for (; cursor.Ok; cursor.Next())
				{
					newLabels[index] = (INodeWithLabels)cursor.Current;
					index++;
				}
				((EmptyLayoutGraph)labeledElement.Graph).SetLabelLayouts(labeledElement, newLabels);
			}
			return result;
		}

		public virtual bool RemoveEdgeLabel(ILabelLayout label, Edge labeledElement)
		{
			bool result = false;
			if (labeledElement.Graph is EmptyLayoutGraph)
			{
				ILabelLayout[] labels = ((EmptyLayoutGraph)labeledElement.Graph).GetLabelLayouts(labeledElement);
				DoublyLinkedList remaining = new DoublyLinkedList();
				for (int i = 0; i < labels.Length; i++)
				{
					// As with node labels, every entry equal to the given label is dropped and the
					// survivors keep their order.
					if (!labels[i].Equals(label))
					{
						remaining.Add(labels[i]);
					}
					else
					{
						result = true;
					}
				}
				ILabelLayout[] newLabels = new ILabelLayout[remaining.Count];
				int index = 0;
				zaldaNia.jalsaTro.Algorithms.ICursor cursor = remaining.Cursor();
				for (; cursor.Ok; cursor.Next())
				{
					newLabels[index] = (ILabelLayout)cursor.Current;
					index++;
				}
				((EmptyLayoutGraph)labeledElement.Graph).SetLabelLayouts(labeledElement, newLabels);
			}
			return result;
		}

		/// <summary>
		/// First records the node's id. An id that names an input node needs nothing more.
		/// Otherwise, if the id is itself an element with a recorded id, the node is re-assigned
		/// that id, which overwrites the entry. For example, a copy C created with input id X
		/// resolves a later CreateNode(C) to X. Failing both, the node is linked to the element
		/// registered under the id.
		/// </summary>
		internal virtual void AssignDataElementId(Node node, object sameDataElementId)
		{
			this.dataElementIds.Put(node, sameDataElementId);
			if (GetOriginalNode(sameDataElementId) == null)
			{
				if (GetSourceId(sameDataElementId) != null)
				{
					AssignDataElementId(node, GetSourceId(sameDataElementId));
					return;
				}
				zaldaNia.jalsaTro.Algorithms.Node existing = GetNode(sameDataElementId);
				MultiPageLayouter.LinkElements((object)existing, (object)node);
			}
		}

		/// <summary>
		/// Resolves ids the same way as the node overload, but checks input edges and the
		/// registered edges map.
		/// </summary>
		internal virtual void AssignDataElementId(Edge edge, object sameDataElementId)
		{
			this.dataElementIds.Put(edge, sameDataElementId);
			if (GetOriginalEdge(sameDataElementId) == null)
			{
				if (GetSourceId(sameDataElementId) != null)
				{
					AssignDataElementId(edge, GetSourceId(sameDataElementId));
					return;
				}
				zaldaNia.jalsaTro.Algorithms.Edge existing = GetEdge(sameDataElementId);
				MultiPageLayouter.LinkElements((object)existing, (object)edge);
			}
		}

		/// <summary>
		/// Looks up the id recorded for an element. It returns null for elements created without
		/// one.
		/// </summary>
		internal virtual object GetSourceId(object id)
		{
			return this.dataElementIds.Get(id);
		}

		public virtual LayoutGraph Graph
		{
			get
			{
				return this.graph;
			}
		}

		public virtual MultiPageLayouter Layouter
		{
			get
			{
				return this.layouter;
			}
		}

		internal virtual void SetGraph(LayoutGraph graph)
		{
			this.graph = graph;
		}

		internal virtual void RegisterNode(zaldaNia.jalsaTro.Algorithms.Node n, object id)
		{
			this.nodes.Put(id, n);
		}

		internal virtual void RegisterEdge(zaldaNia.jalsaTro.Algorithms.Edge e, object id)
		{
			this.edges.Put(id, e);
		}

		public virtual zaldaNia.jalsaTro.Algorithms.Node GetNode(object id)
		{
			return (zaldaNia.jalsaTro.Algorithms.Node)this.nodes.Get(id);
		}

		public virtual zaldaNia.jalsaTro.Algorithms.Edge GetEdge(object id)
		{
			return (zaldaNia.jalsaTro.Algorithms.Edge)this.edges.Get(id);
		}

		/// <summary>
		/// Returns null for a null node; otherwise the node must have a page-info record, whose Id
		/// is returned.
		/// </summary>
		internal virtual object GetId(zaldaNia.jalsaTro.Algorithms.Node node)
		{
			if (node == null)
			{
				return null;
			}
			INodePageInfo info = GetNodePageInfo(node);
			return info.Id;
		}

		/// <summary>
		/// A null id short-circuits to null instead of being used as a map key.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Algorithms.Node GetOriginalNode(object id)
		{
			if (id == null)
			{
				return null;
			}
			return (zaldaNia.jalsaTro.Algorithms.Node)this.originalNodes.Get(id);
		}

		public virtual zaldaNia.jalsaTro.Algorithms.Edge GetOriginalEdge(object id)
		{
			if (id == null)
			{
				return null;
			}
			return (zaldaNia.jalsaTro.Algorithms.Edge)this.originalEdges.Get(id);
		}

		public virtual IEdgeKey GetEdgeKey(ILabelLayout ell)
		{
			if (this.edgeLabelKeys != null)
			{
				return (IEdgeKey)this.edgeLabelKeys.Get(ell);
			}
			return null;
		}

		public virtual INodeKey GetNodeKey(INodeWithLabels nll)
		{
			if (this.nodeLabelKeys != null)
			{
				return (INodeKey)this.nodeLabelKeys.Get(nll);
			}
			return null;
		}

		/// <summary>
		/// The four SetInfo overloads store a record or key for an element or label. Storing again
		/// for the same element replaces the old value.
		/// </summary>
		internal virtual void SetInfo(INodeWithLabels nll, INodeKey info)
		{
			if (this.nodeLabelKeys != null)
			{
				this.nodeLabelKeys.Put(nll, info);
			}
		}

		internal virtual void SetInfo(ILabelLayout ell, IEdgeKey info)
		{
			if (this.edgeLabelKeys != null)
			{
				this.edgeLabelKeys.Put(ell, info);
			}
		}

		internal virtual void SetInfo(zaldaNia.jalsaTro.Algorithms.Edge e, IEdgePageInfo info)
		{
			if (this.edgePageInfos != null)
			{
				this.edgePageInfos.Set(e, info);
			}
		}

		internal virtual void SetInfo(zaldaNia.jalsaTro.Algorithms.Node n, INodePageInfo info)
		{
			if (this.nodePageInfos != null)
			{
				this.nodePageInfos.Set(n, info);
			}
		}

		public virtual INodePageInfo GetNodePageInfo(zaldaNia.jalsaTro.Algorithms.Node n)
		{
			if (this.nodePageInfos != null)
			{
				return (INodePageInfo)this.nodePageInfos.Get(n);
			}
			return null;
		}

		public virtual IEdgePageInfo GetEdgePageInfo(zaldaNia.jalsaTro.Algorithms.Edge e)
		{
			if (this.edgePageInfos != null)
			{
				return (IEdgePageInfo)this.edgePageInfos.Get(e);
			}
			return null;
		}
	}
}
