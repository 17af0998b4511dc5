using System.ComponentModel;
using qAP9;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// A directed graph: the nodes and edges that it creates, each kept in the order of creation.
	/// A node keeps its incoming and outgoing edges itself; the graph keeps the lists of all nodes
	/// and all edges and numbers them (<see cref="Node.Index"/>, <see cref="Edge.Index"/>) from 0
	/// in list order, renumbering lazily after a removal. Like the library's graph, it validates a licence
	/// when it is created; a graph without a valid licence lists none of the nodes and edges it creates.
	/// </summary>
	[LicenseProvider(typeof(thpC))]
	public class Graph : IDataProviderHost
	{
		private ListCell firstNode;
		private ListCell lastNode;
		private ListCell firstEdge;
		private ListCell lastEdge;
		private int nodeCount;
		private int edgeCount;

		/// <summary>Set when node indices are out of date; <see cref="updateIndices"/> clears it.</summary>
		internal bool omitIndices;

		/// <summary>Set when edge indices are out of date; <see cref="ReindexEdges"/> clears it.</summary>
		internal bool edgeIndicesDirty;

		/// <summary>Set when the licence did not validate; the graph then takes no node and no edge.</summary>
		private readonly bool unlicensed;

		public Graph()
		{
			// The licence is checked as the library's graph checks it: the status store says whether it can
			// validate, the provider looks up the key, and the store tells the key's status.
			bool restricted = true;
			try
			{
				yq8w.Fq8y licenseStatus;
				if (yq8w.a())
				{
					try
					{
						License license = LicenseManager.Validate(typeof(Graph), this);
						if (license != null)
						{
							licenseStatus = yq8w.b(license.ToString());
							license.Dispose();
						}
						else
						{
							licenseStatus = yq8w.b(null);
						}
					}
					catch (LicenseException)
					{
						licenseStatus = yq8w.b(null);
					}
				}
				else
				{
					licenseStatus = yq8w.b(null);
				}
				restricted = licenseStatus.a() != yq8w.oqIu.Licensed;
			}
			catch (LicenseException)
			{
			}
			unlicensed = restricted;
		}

		/// <summary>
		/// A graph that holds a copy of the nodes that the cursor yields and of the edges of the given graph
		/// between them, in the order of the given graph; its licence is checked as for any new graph.
		/// </summary>
		public Graph(Graph graph, ICursor nodeSubset) : this()
		{
			var copies = new System.Collections.Generic.Dictionary<Node, Node>();
			for (nodeSubset.Reset2(); nodeSubset.Ok; nodeSubset.Next())
			{
				copies[(Node)nodeSubset.Current] = CreateNode();
			}
			for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				if (copies.TryGetValue(ec.Edge.Source, out Node v) && copies.TryGetValue(ec.Edge.Target, out Node w))
				{
					CreateEdge(v, w);
				}
			}
		}

		private readonly System.Collections.Generic.Dictionary<object, IDataAccessor> dataProviders =
			new System.Collections.Generic.Dictionary<object, IDataAccessor>();

		/// <summary>Registers the data provider under the key, replacing the one registered before.</summary>
		public virtual void AddDataProvider(object dataKey, IDataAccessor provider)
		{
			dataProviders[dataKey] = provider;
		}

		/// <summary>The data provider registered under the key, or null.</summary>
		public virtual IDataAccessor GetDataProvider(object dataKey)
		{
			return dataProviders.TryGetValue(dataKey, out IDataAccessor provider) ? provider : null;
		}

		public virtual void RemoveDataProvider(object dataKey)
		{
			dataProviders.Remove(dataKey);
		}

		public virtual object[] DataProviderKeys
		{
			get { return new System.Collections.Generic.List<object>(dataProviders.Keys).ToArray(); }
		}

		public virtual zaldaNia.jalsaTro.Util.IIterator GetNodeObjects()
		{
			return new DoublyLinkedList(CreateNodeCursor()).GetIterator();
		}

		public virtual zaldaNia.jalsaTro.Util.IIterator GetEdgeObjects()
		{
			return new DoublyLinkedList(CreateEdgeCursor()).GetIterator();
		}

		public virtual object GetSource(object edgeObject)
		{
			return ((Edge)edgeObject).Source;
		}

		public virtual object GetTarget(object edgeObject)
		{
			return ((Edge)edgeObject).Target;
		}

		private readonly System.Collections.Generic.List<INodeMap> nodeMaps = new System.Collections.Generic.List<INodeMap>();
		private readonly System.Collections.Generic.List<IEdgeMap> edgeMaps = new System.Collections.Generic.List<IEdgeMap>();

		/// <summary>The number of nodes.</summary>
		public virtual int N
		{
			get { return nodeCount; }
		}

		/// <summary>The number of edges.</summary>
		public virtual int E
		{
			get { return edgeCount; }
		}

		public virtual int NodeCount
		{
			get { return nodeCount; }
		}

		public virtual int EdgeCount
		{
			get { return edgeCount; }
		}

		/// <summary>Whether the graph has no nodes.</summary>
		public virtual bool Empty
		{
			get { return nodeCount == 0; }
		}

		public virtual Node CreateNode()
		{
			return new Node(this);
		}

		/// <summary>Creates an edge from v to w, last in v's outgoing and w's incoming edges.</summary>
		public virtual Edge CreateEdge(Node v, Node w)
		{
			return new Edge(this, v, null, w, null, RelativePlacement.After, RelativePlacement.After);
		}

		/// <summary>
		/// Creates an edge from v, before or after e1 among v's outgoing edges, to w, before or after e2 among w's
		/// incoming edges; a null reference puts it last there.
		/// </summary>
		public virtual Edge CreateEdge(Node v, Edge e1, Node w, Edge e2, RelativePlacement d1, RelativePlacement d2)
		{
			return new Edge(this, v, e1, w, e2, d1, d2);
		}

		/// <summary>Registers a node that is being created for this graph.</summary>
		internal virtual void AddNode(Node v)
		{
			v.Initialize(this, 0);
			if (unlicensed)
			{
				return;
			}
			Append(v, ref firstNode, ref lastNode);
			v.IndexValue = nodeCount++;
		}

		/// <summary>
		/// Registers an edge that is being created for this graph: from v, placed before (d1 non-zero)
		/// or behind e1 among v's outgoing edges, to w, placed likewise by d2 and e2 among w's incoming
		/// edges; a null e1 or e2 appends.
		/// </summary>
		internal virtual void AddEdge(Edge e, Node v, Edge e1, Node w, Edge e2, int d1, int d2)
		{
			e.Initialize(this, v, w, 0);
			if (unlicensed)
			{
				return;
			}
			v.InsertOutEdge(e, e1, d1);
			w.InsertInEdge(e, e2, d2);
			Append(e, ref firstEdge, ref lastEdge);
			e.index = edgeCount++;
		}

		public virtual bool Contains(Node v)
		{
			return v != null && v.OwnerGraph == this;
		}

		public virtual bool Contains(Edge e)
		{
			return e != null && e.graph == this;
		}

		/// <summary>Whether an edge leads from source to target.</summary>
		public virtual bool ContainsEdge(Node source, Node target)
		{
			return source.FindEdgeTo(target) != null;
		}

		/// <summary>Removes e from the graph and from the edge lists of its end nodes.</summary>
		public virtual void RemoveEdge(Edge e)
		{
			e.source.RemoveOutEdge(e);
			e.target.RemoveInEdge(e);
			Unlink(e, ref firstEdge, ref lastEdge);
			e.Unlink();
			e.AssignGraph(null);
			edgeCount--;
			edgeIndicesDirty = true;
		}

		/// <summary>Removes v with all its edges.</summary>
		public virtual void RemoveNode(Node v)
		{
			while (v.OutHead != null)
			{
				RemoveEdge(v.OutHead);
			}
			while (v.InHead != null)
			{
				RemoveEdge(v.InHead);
			}
			Unlink(v, ref firstNode, ref lastNode);
			v.SetGraph(null);
			nodeCount--;
			omitIndices = true;
		}

		/// <summary>
		/// Takes e out of the graph, keeping its end nodes, so that <see cref="Unhide(Edge)"/> puts it back,
		/// last among the edges.
		/// </summary>
		public virtual void Hide(Edge e)
		{
			RemoveEdge(e);
		}

		/// <summary>
		/// Takes v and its edges out of the graph; <see cref="Unhide(Node)"/> puts back the node alone, last
		/// among the nodes.
		/// </summary>
		public virtual void Hide(Node v)
		{
			RemoveNode(v);
		}

		public virtual void HideEdge(Edge e)
		{
			Hide(e);
		}

		public virtual void HideNode(Node v)
		{
			Hide(v);
		}

		/// <summary>Puts a hidden edge back, last among the edges and among its end nodes' edges.</summary>
		public virtual void Unhide(Edge e)
		{
			e.AssignGraph(this);
			AddEdge(e, e.Source, null, e.Target, null, (int)RelativePlacement.After, (int)RelativePlacement.After);
		}

		/// <summary>Puts a hidden node back, last among the nodes, without edges.</summary>
		public virtual void Unhide(Node v)
		{
			v.SetGraph(this);
			if (unlicensed)
			{
				return;
			}
			Append(v, ref firstNode, ref lastNode);
			v.IndexValue = nodeCount++;
		}

		public virtual void UnhideEdge(Edge e)
		{
			Unhide(e);
		}

		public virtual void UnhideNode(Node v)
		{
			Unhide(v);
		}

		/// <summary>Removes all nodes and edges.</summary>
		public virtual void Clear()
		{
			while (firstNode != null)
			{
				RemoveNode((Node) firstNode);
			}
		}

		/// <summary>The first node of the graph, or null if it has none.</summary>
		public virtual Node FirstNode
		{
			get { return (Node) firstNode; }
		}

		/// <summary>The last edge of the graph, or null if it has none.</summary>
		public virtual Edge LastEdge
		{
			get { return (Edge) lastEdge; }
		}

		/// <summary>
		/// Puts the graph's nodes in the comparer's order (equal ones keep theirs) and numbers
		/// them anew.
		/// </summary>
		public virtual void SortNodes(System.Collections.IComparer c)
		{
			Node[] nodes = GetNodeArray();
			int[] order = new int[nodes.Length];
			for (int i = 0; i < order.Length; i++)
			{
				order[i] = i;
			}
			System.Array.Sort(order, (a, b) =>
			{
				int result = c.Compare(nodes[a], nodes[b]);
				return result != 0 ? result : a.CompareTo(b);
			});
			foreach (Node v in nodes)
			{
				Unlink(v, ref firstNode, ref lastNode);
			}
			foreach (int i in order)
			{
				Append(nodes[i], ref firstNode, ref lastNode);
			}
			updateIndices();
		}

		/// <summary>
		/// Puts the graph's edges in the comparer's order (equal ones keep theirs) and numbers them anew.
		/// </summary>
		public virtual void SortEdges(System.Collections.IComparer c)
		{
			Edge[] edges = GetEdgeArray();
			int[] order = new int[edges.Length];
			for (int i = 0; i < order.Length; i++)
			{
				order[i] = i;
			}
			System.Array.Sort(order, (a, b) =>
			{
				int result = c.Compare(edges[a], edges[b]);
				return result != 0 ? result : a.CompareTo(b);
			});
			foreach (Edge e in edges)
			{
				Unlink(e, ref firstEdge, ref lastEdge);
			}
			foreach (int i in order)
			{
				Append(edges[i], ref firstEdge, ref lastEdge);
			}
			ReindexEdges();
		}

		/// <summary>Sorts every node's incoming and outgoing edges; a null comparer leaves those lists.</summary>
		public virtual void SortEdges(System.Collections.IComparer inComparer, System.Collections.IComparer outComparer)
		{
			for (INodeCursor nc = CreateNodeCursor(); nc.Ok; nc.Next())
			{
				if (inComparer != null)
				{
					nc.Node.SortInEdges(inComparer);
				}
				if (outComparer != null)
				{
					nc.Node.SortOutEdges(outComparer);
				}
			}
		}

		/// <summary>The nodes, in the order of the graph.</summary>
		public virtual Node[] GetNodeArray()
		{
			Node[] nodes = new Node[NodeCount];
			int i = 0;
			for (INodeCursor nc = CreateNodeCursor(); nc.Ok; nc.Next())
			{
				nodes[i++] = nc.Node;
			}
			return nodes;
		}

		/// <summary>The edges, in the order of the graph.</summary>
		public virtual Edge[] GetEdgeArray()
		{
			Edge[] edges = new Edge[EdgeCount];
			int i = 0;
			for (IEdgeCursor ec = CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				edges[i++] = ec.Edge;
			}
			return edges;
		}

		/// <summary>Moves the edge to the end of the graph's edge sequence and numbers the edges anew.</summary>
		public virtual void MoveToLast(Edge e)
		{
			if (unlicensed)
			{
				return;
			}
			Unlink(e, ref firstEdge, ref lastEdge);
			Append(e, ref firstEdge, ref lastEdge);
			ReindexEdges();
		}

		/// <summary>Joins e to new end nodes, last among the edges and among its end nodes' edges.</summary>
		public virtual void ChangeEdge(Edge e, Node newSource, Node newTarget)
		{
			RemoveEdge(e);
			e.AssignGraph(this);
			AddEdge(e, newSource, null, newTarget, null, (int)RelativePlacement.After, (int)RelativePlacement.After);
		}

		/// <summary>
		/// Joins e to new end nodes: among newSource's outgoing edges before or after
		/// sourceReference, among newTarget's incoming edges before or after targetReference (a null
		/// reference puts it last).
		/// </summary>
		public virtual void ChangeEdge(Edge e, Node newSource, Edge sourceReference, RelativePlacement sourcePlacement, Node newTarget, Edge targetReference, RelativePlacement targetPlacement)
		{
			RemoveEdge(e);
			e.AssignGraph(this);
			AddEdge(e, newSource, sourceReference, newTarget, targetReference, (int)sourcePlacement, (int)targetPlacement);
		}

		/// <summary>
		/// Moves e next to two reference edges: its source becomes sourceReference's source, with e
		/// before or after it there, its target targetReference's target, likewise; a null reference
		/// keeps that end and puts e last there.
		/// </summary>
		public virtual void ChangeEdge(Edge e, Edge sourceReference, Edge targetReference, RelativePlacement sourcePlacement, RelativePlacement targetPlacement)
		{
			Node newSource = sourceReference != null ? sourceReference.source : e.source;
			Node newTarget = targetReference != null ? targetReference.target : e.target;
			ChangeEdge(e, newSource, sourceReference, sourcePlacement, newTarget, targetReference, targetPlacement);
		}

		/// <summary>Turns e around, its source becoming its target; it keeps its place and index among the graph's edges.</summary>
		public virtual void ReverseEdge(Edge e)
		{
			Node v = e.source;
			Node w = e.target;
			v.RemoveOutEdge(e);
			w.RemoveInEdge(e);
			e.source = w;
			e.target = v;
			w.AppendOutEdge(e);
			v.AppendInEdge(e);
		}

		public virtual void ReinsertEdge(Edge e)
		{
			Unhide(e);
		}

		public virtual void ReinsertNode(Node v)
		{
			Unhide(v);
		}

		public virtual INodeCursor CreateNodeCursor()
		{
			return new NodeCursor(this);
		}

		public virtual IEdgeCursor CreateEdgeCursor()
		{
			return new EdgeCursor(this);
		}

		/// <summary>Numbers the nodes from 0 in list order.</summary>
		/// <summary>The same cursor as <see cref="CreateNodeCursor"/>.</summary>
		public virtual INodeCursor GetNodeCursor()
		{
			return CreateNodeCursor();
		}

		/// <summary>The same cursor as <see cref="CreateEdgeCursor"/>.</summary>
		public virtual IEdgeCursor GetEdgeCursor()
		{
			return CreateEdgeCursor();
		}

		/// <summary>A new map from this graph's nodes to values; a node without a value gives null, 0 or false.</summary>
		public virtual INodeMap CreateNodeMap()
		{
			var map = new ItemMap();
			nodeMaps.Add(map);
			return map;
		}

		/// <summary>A new map from this graph's edges to values; an edge without a value gives null, 0 or false.</summary>
		public virtual IEdgeMap CreateEdgeMap()
		{
			var map = new ItemMap();
			edgeMaps.Add(map);
			return map;
		}

		/// <summary>The node maps made by <see cref="CreateNodeMap"/> and not disposed yet.</summary>
		public virtual INodeMap[] RegisteredNodeMaps
		{
			get { return nodeMaps.ToArray(); }
		}

		/// <summary>The edge maps made by <see cref="CreateEdgeMap"/> and not disposed yet.</summary>
		public virtual IEdgeMap[] RegisteredEdgeMaps
		{
			get { return edgeMaps.ToArray(); }
		}

		/// <summary>Releases a map made by <see cref="CreateNodeMap"/>: it is no longer registered.</summary>
		public virtual void DisposeNodeMap(INodeMap map)
		{
			nodeMaps.Remove(map);
		}

		/// <summary>Releases a map made by <see cref="CreateEdgeMap"/>: it is no longer registered.</summary>
		public virtual void DisposeEdgeMap(IEdgeMap map)
		{
			edgeMaps.Remove(map);
		}

		/// <summary>A map from nodes or edges to values, kept in a hash table.</summary>
		internal sealed class ItemMap : INodeMap, IEdgeMap
		{
			private readonly System.Collections.Generic.Dictionary<object, object> values =
				new System.Collections.Generic.Dictionary<object, object>();

			public object Get(object item)
			{
				return values.TryGetValue(item, out object value) ? value : null;
			}

			public void Set(object item, object value)
			{
				values[item] = value;
			}

			public bool GetBool(object item)
			{
				return Get(item) is bool value && value;
			}

			public void SetBool(object item, bool value)
			{
				values[item] = value;
			}

			public double GetDouble(object item)
			{
				return Get(item) is double value ? value : 0d;
			}

			public void SetDouble(object item, double value)
			{
				values[item] = value;
			}

			public int GetInt(object item)
			{
				return Get(item) is int value ? value : 0;
			}

			public void SetInt(object item, int value)
			{
				values[item] = value;
			}
		}

		internal virtual void updateIndices()
		{
			int i = 0;
			for (ListCell c = firstNode; c != null; c = c.nextCell)
			{
				((Node) c).IndexValue = i++;
			}
			omitIndices = false;
		}

		/// <summary>Numbers the edges from 0 in list order.</summary>
		internal virtual void ReindexEdges()
		{
			int i = 0;
			for (ListCell c = firstEdge; c != null; c = c.nextCell)
			{
				((Edge) c).index = i++;
			}
			edgeIndicesDirty = false;
		}

		private static void Append(ListCell cell, ref ListCell first, ref ListCell last)
		{
			cell.previousCell = last;
			cell.nextCell = null;
			if (last != null)
			{
				last.nextCell = cell;
			}
			else
			{
				first = cell;
			}
			last = cell;
		}

		private static void Unlink(ListCell cell, ref ListCell first, ref ListCell last)
		{
			if (cell.previousCell != null)
			{
				cell.previousCell.nextCell = cell.nextCell;
			}
			else
			{
				first = cell.nextCell;
			}
			if (cell.nextCell != null)
			{
				cell.nextCell.previousCell = cell.previousCell;
			}
			else
			{
				last = cell.previousCell;
			}
			cell.previousCell = cell.nextCell = null;
		}

		/// <summary>Walks the cells of one of the graph's lists.</summary>
		private abstract class CellCursor : ICursor
		{
			protected readonly Graph owner;
			protected ListCell cell;

			protected CellCursor(Graph owner)
			{
				this.owner = owner;
				Reset2();
			}

			public virtual bool Ok
			{
				get { return cell != null; }
			}

			public virtual void Next()
			{
				cell = cell.nextCell;
			}

			public virtual void Previous2()
			{
				cell = cell.previousCell;
			}

			public virtual void NextCyclic()
			{
				Next();
				if (cell == null)
				{
					Reset2();
				}
			}

			public virtual void PreviousCyclic()
			{
				Previous2();
				if (cell == null)
				{
					SeekToEnd();
				}
			}

			public abstract void Reset2();

			public abstract void SeekToEnd();

			public abstract int Size { get; }

			public virtual object Current
			{
				get { return cell; }
			}
		}

		private sealed class NodeCursor : CellCursor, INodeCursor
		{
			internal NodeCursor(Graph owner) : base(owner)
			{
			}

			public override void Reset2()
			{
				cell = owner.firstNode;
			}

			public override void SeekToEnd()
			{
				cell = owner.lastNode;
			}

			public override int Size
			{
				get { return owner.nodeCount; }
			}

			public Node Node
			{
				get { return (Node) cell; }
			}
		}

		private sealed class EdgeCursor : CellCursor, IEdgeCursor
		{
			internal EdgeCursor(Graph owner) : base(owner)
			{
			}

			public override void Reset2()
			{
				cell = owner.firstEdge;
			}

			public override void SeekToEnd()
			{
				cell = owner.lastEdge;
			}

			public override int Size
			{
				get { return owner.edgeCount; }
			}

			public Edge Edge
			{
				get { return (Edge) cell; }
			}
		}
	}
}
