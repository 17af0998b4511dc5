/*
 * Copies the nodes and edges of a graph into a new or existing graph through an IGraphCopyFactory,
 * which creates each element and receives BeforeCopy and AfterCopy calls. Each copy first wraps
 * the configured factory in decorators chosen by three flags, so registered node maps, edge maps
 * and data provider values follow the copied elements. CopyElements drives one copy: BeforeCopy,
 * every source node, each source edge whose two endpoints were copied, then AfterCopy with the
 * old-to-new maps. The decorators derive from DelegatingGraphCopyFactory, which runs its own hooks
 * around the wrapped factory's calls.
 */
using System;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public partial class GraphCopier
	{
		/// <summary>
		/// Never null: both constructors and the CopyFactory setter refuse null.
		/// </summary>
		private GraphCopier.IGraphCopyFactory copyFactory;
		/// <summary>
		/// All three flags start false, so by default only the factory's own copying happens.
		/// </summary>
		private bool dataProviderContentCopying = false;
		private bool nodeMapCopying = false;
		private bool edgeMapCopying = false;
		public GraphCopier()
		{
			this.copyFactory = new DefaultGraphCopyFactory();
		}
		public virtual bool NodeMapCopying
		{
			get
			{
				return this.nodeMapCopying;
			}
			set
			{
				this.nodeMapCopying = value;
			}
		}
		public virtual bool EdgeMapCopying
		{
			get
			{
				return this.edgeMapCopying;
			}
			set
			{
				this.edgeMapCopying = value;
			}
		}
		public virtual bool DataProviderContentCopying
		{
			get
			{
				return this.dataProviderContentCopying;
			}
			set
			{
				this.dataProviderContentCopying = value;
			}
		}
		public GraphCopier(GraphCopier.IGraphCopyFactory copyFactory)
		{
			if (copyFactory == null)
			{
				throw new ArgumentNullException("copyFactory");
			}
			this.copyFactory = copyFactory;
		}
		/// <summary>
		/// Copies every node into an existing graph, and with them every edge, since all endpoints
		/// get copied.
		/// </summary>
		public virtual NodeList Copy(Graph sourceGraph, Graph targetGraph)
		{
			return this.Copy(sourceGraph, this.GetNodeCursor(sourceGraph), targetGraph);
		}
		public virtual Graph Copy(Graph sourceGraph)
		{
			return this.Copy(sourceGraph, this.GetNodeCursor(sourceGraph));
		}
		/// <summary>
		/// Builds the target from the wrapped factory; decorators pass CreateGraph straight through
		/// to the configured factory.
		/// </summary>
		public virtual Graph Copy(Graph sourceGraph, INodeCursor sourceNodes)
		{
			GraphCopier.IGraphCopyFactory factory = this.WrapFactory(this.copyFactory, sourceGraph);
			Graph graph = this.CreateTargetGraph(factory, sourceGraph);
			this.CopyElements(factory, sourceGraph, sourceNodes, null, graph);
			return graph;
		}
		public virtual GraphCopier.IGraphCopyFactory CopyFactory
		{
			get
			{
				return this.copyFactory;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.copyFactory = value;
			}
		}
		protected virtual Graph CreateTargetGraph(GraphCopier.IGraphCopyFactory factory, Graph sourceGraph)
		{
			return factory.CreateGraph();
		}
		/// <summary>
		/// Wraps in a fixed order: node-map copier innermost, then edge-map copier, then one
		/// DataProviderCopier per key with the last key outermost. Example: keys A and B with all
		/// flags set give B around A around EdgeMapCopier around NodeMapCopier around the base.
		/// BeforeCopy hooks then run B, A, edge maps, node maps, while node-created hooks run
		/// NodeMapCopier first. A fresh chain is built on each call, so decorator state does not
		/// carry over between copies.
		/// </summary>
		private GraphCopier.IGraphCopyFactory WrapFactory(GraphCopier.IGraphCopyFactory factory, Graph sourceGraph)
		{
			if (this.nodeMapCopying)
			{
				factory = new GraphCopier.NodeMapCopier(factory);
			}
			if (this.edgeMapCopying)
			{
				factory = new GraphCopier.EdgeMapCopier(factory);
			}
			if (this.dataProviderContentCopying)
			{
				// Keys are read from the source graph when wrapping, before any copying starts.
				object[] dataProviderKeys = sourceGraph.DataProviderKeys;
				for (int i = 0; i < dataProviderKeys.Length; i++)
				{
					object key = dataProviderKeys[i];
					factory = new GraphCopier.DataProviderCopier(factory, key);
				}
			}
			return factory;
		}
		public virtual NodeList Copy(Graph sourceGraph, INodeCursor sourceNodes, Graph targetGraph)
		{
			return this.CopyElements(this.WrapFactory(this.copyFactory, sourceGraph), sourceGraph, sourceNodes, null, targetGraph);
		}
		/// <summary>
		/// Copies only the edges this cursor yields; each still needs both endpoints among
		/// sourceNodes.
		/// </summary>
		public virtual NodeList Copy(Graph sourceGraph, INodeCursor sourceNodes, IEdgeCursor sourceEdges, Graph targetGraph)
		{
			return this.CopyElements(this.WrapFactory(this.copyFactory, sourceGraph), sourceGraph, sourceNodes, sourceEdges, targetGraph);
		}
		/// <summary>
		/// Returns the new nodes in the order sourceNodes yields them.
		/// </summary>
		private NodeList CopyElements(GraphCopier.IGraphCopyFactory factory, Graph sourceGraph, INodeCursor sourceNodes, IEdgeCursor sourceEdges, Graph targetGraph)
		{
			this.InvokeBeforeCopy(factory, sourceGraph, targetGraph);
			NodeList newNodes = new NodeList();
			zaldaNia.jalsaTro.Util.DataMap nodeMap = this.CreateNodeMap();
			zaldaNia.jalsaTro.Util.DataMap edgeMap = this.CreateEdgeMap();
			// When copying into the same graph, the cursor is first drained into a list, so the
			// loop sees only nodes that existed before it started.
			if (sourceGraph == targetGraph)
			{
				sourceNodes = new NodeList(sourceNodes).Nodes();
			}
			while (sourceNodes.Ok)
			{
				Node node = sourceNodes.Node;
				Node newNode = this.InvokeCreateNode(factory, targetGraph, node);
				// nodeMap is used without a null check, so an override of CreateNodeMap must
				// return a map; the edge loop looks up both endpoints in it.
				nodeMap.Put(node, newNode);
				newNodes.Add(newNode);
				sourceNodes.Next();
			}
			IEdgeCursor edges = sourceEdges;
			if (edges == null)
			{
				edges = this.GetEdgeCursor(sourceGraph);
			}
			if (sourceGraph == targetGraph)
			{
				edges = new EdgeList(edges).Edges();
			}
			while (edges.Ok)
			{
				Edge edge = edges.Edge;
				Node oldSource = edge.Source;
				Node oldTarget = edge.Target;
				Node newSource = (Node)nodeMap.Get(oldSource);
				Node newTarget = (Node)nodeMap.Get(oldTarget);
				// An edge with an endpoint outside sourceNodes has no mapped node and is skipped.
				// Example: copying only nodes a and b skips an edge from b to c.
				if (newSource != null && newTarget != null)
				{
					Edge newEdge = this.InvokeCreateEdge(factory, targetGraph, newSource, newTarget, edge);
					// An override of CreateEdgeMap may return null; edges are still created, only
					// their mapping is dropped, and AfterCopy then gets null.
					if (edgeMap != null)
					{
						edgeMap.Put(edge, newEdge);
					}
				}
				edges.Next();
			}
			// Runs after every element exists, so factories can read the complete old-to-new maps.
			this.InvokeAfterCopy(factory, sourceGraph, targetGraph, nodeMap, edgeMap);
			return newNodes;
		}
		protected virtual void InvokeBeforeCopy(GraphCopier.IGraphCopyFactory copyFactory, Graph sourceGraph, Graph targetGraph)
		{
			copyFactory.BeforeCopy(sourceGraph, targetGraph);
		}
		protected virtual void InvokeAfterCopy(GraphCopier.IGraphCopyFactory copyFactory, Graph sourceGraph, Graph targetGraph, zaldaNia.jalsaTro.Util.DataMap nodeMap, zaldaNia.jalsaTro.Util.DataMap edgeMap)
		{
			copyFactory.AfterCopy(sourceGraph, targetGraph, nodeMap, edgeMap);
		}
		protected virtual zaldaNia.jalsaTro.Util.DataMap CreateEdgeMap()
		{
			return new zaldaNia.jalsaTro.Util.HashMapping();
		}
		protected virtual Edge InvokeCreateEdge(GraphCopier.IGraphCopyFactory copyFactory, Graph targetGraph, Node newSource, Node newTarget, Edge edge)
		{
			return copyFactory.CreateEdge2(targetGraph, newSource, newTarget, edge);
		}
		protected virtual IEdgeCursor GetEdgeCursor(Graph sourceGraph)
		{
			return sourceGraph.CreateEdgeCursor();
		}
		protected virtual Node InvokeCreateNode(GraphCopier.IGraphCopyFactory copyFactory, Graph targetGraph, Node node)
		{
			return copyFactory.CreateNode(targetGraph, node);
		}
		protected virtual zaldaNia.jalsaTro.Util.DataMap CreateNodeMap()
		{
			return new zaldaNia.jalsaTro.Util.HashMapping();
		}
		protected virtual INodeCursor GetNodeCursor(Graph sourceGraph)
		{
			return sourceGraph.CreateNodeCursor();
		}
		/// <summary>
		/// Forwards each factory call to the wrapped factory and adds overridable hooks, which do
		/// nothing here.
		/// </summary>
		public abstract class DelegatingGraphCopyFactory : GraphCopier.IGraphCopyFactory
		{
			private readonly GraphCopier.IGraphCopyFactory factory;
			protected DelegatingGraphCopyFactory(GraphCopier.IGraphCopyFactory delegatingFactory)
			{
				if (delegatingFactory == null)
				{
					throw new ArgumentNullException("delegatingFactory");
				}
				this.factory = delegatingFactory;
			}
			/// <summary>
			/// This decorator's hook runs before the wrapped factory's, so in a chain the outermost
			/// decorator prepares first.
			/// </summary>
			public virtual void BeforeCopy(Graph srcGraph, Graph newGraph)
			{
				this.OnBeforeCopy(srcGraph, newGraph);
				this.factory.BeforeCopy(srcGraph, newGraph);
			}
			/// <summary>
			/// Mirror order: the wrapped factory finishes first, then this decorator's hook runs.
			/// </summary>
			public virtual void AfterCopy(Graph srcGraph, Graph newGraph, zaldaNia.jalsaTro.Util.DataMap nodeMap, zaldaNia.jalsaTro.Util.DataMap edgeMap)
			{
				this.factory.AfterCopy(srcGraph, newGraph, nodeMap, edgeMap);
				this.OnAfterCopy(srcGraph, newGraph, nodeMap, edgeMap);
			}
			/// <summary>
			/// The wrapped factory creates the node first; the hook runs only with a non-null hint,
			/// since otherwise there is no source node to copy from.
			/// </summary>
			public virtual Node CreateNode(Graph graph, Node hint)
			{
				Node node = this.factory.CreateNode(graph, hint);
				if (hint != null)
				{
					this.OnNodeCopied(hint, node);
				}
				return node;
			}
			public virtual Graph CreateGraph()
			{
				return this.factory.CreateGraph();
			}
			protected virtual void OnBeforeCopy(Graph src, Graph dst)
			{
			}
			protected virtual void OnAfterCopy(Graph src, Graph dst, zaldaNia.jalsaTro.Util.DataMap nodeMap, zaldaNia.jalsaTro.Util.DataMap edgeMap)
			{
			}
			protected virtual void OnNodeCopied(Node src, Node dst)
			{
			}
			protected virtual void OnEdgeCopied(Edge src, Edge dst)
			{
			}
			/// <summary>
			/// Same pattern as CreateNode: the wrapped factory creates the edge, and the hook runs
			/// only when a hint is given.
			/// </summary>
			public virtual Edge CreateEdge2(Graph graph, Node source, Node target, Edge hint)
			{
				Edge edge = this.factory.CreateEdge2(graph, source, target, hint);
				if (hint != null)
				{
					this.OnEdgeCopied(hint, edge);
				}
				return edge;
			}
		}
		/// <summary>
		/// Shares one target provider under dpKey during a copy. OnBeforeCopy reuses the provider
		/// already registered on the target, or else creates one with CreateDataMap and registers
		/// it.
		/// </summary>
		public abstract class AbstractDataProviderCopier : GraphCopier.DelegatingGraphCopyFactory
		{
			protected readonly object dpKey;
			private DoubleDataProvider dataMap;
			protected abstract DoubleDataProvider CreateDataMap(Graph dst);
			protected AbstractDataProviderCopier(GraphCopier.IGraphCopyFactory delegatingFactory, object dpKey) : base(delegatingFactory)
			{
				this.dpKey = dpKey;
			}
			protected override void OnBeforeCopy(Graph src, Graph dst)
			{
				base.OnBeforeCopy(src, dst);
				if (dst.GetDataProvider(this.dpKey) != null)
				{
					// The cast throws InvalidCastException if the existing provider under dpKey is
					// not a DoubleDataProvider.
					this.dataMap = (DoubleDataProvider)dst.GetDataProvider(this.dpKey);
					return;
				}
				this.dataMap = this.CreateDataMap(dst);
				dst.AddDataProvider(this.dpKey, this.dataMap);
			}
			/// <summary>
			/// Falls back to creating an unregistered map when OnBeforeCopy has not set one;
			/// otherwise it returns that map.
			/// </summary>
			protected virtual DoubleDataProvider GetOrCreateDataMap(Graph graph)
			{
				if (this.dataMap == null)
				{
					this.dataMap = this.CreateDataMap(graph);
				}
				return this.dataMap;
			}
		}
		/// <summary>
		/// Copies node values of the source provider under dpKey into a node map of the target;
		/// values are stored even when null, and edges are not copied.
		/// </summary>
		public class NodeDataProviderCopier : GraphCopier.AbstractDataProviderCopier
		{
			public NodeDataProviderCopier(GraphCopier.IGraphCopyFactory delegatingFactory, object dpKey) : base(delegatingFactory, dpKey)
			{
			}
			protected override DoubleDataProvider CreateDataMap(Graph dst)
			{
				return dst.CreateNodeMap();
			}
			protected override void OnNodeCopied(Node src, Node dst)
			{
				base.OnNodeCopied(src, dst);
				// Reads from the source node's own graph; if no provider is there, the node is
				// skipped.
				IDataAccessor dataProvider = src.Graph.GetDataProvider(this.dpKey);
				if (dataProvider != null)
				{
					object value = this.Copy(this.dpKey, src, dst, dataProvider.Get(src));
					this.GetOrCreateDataMap(dst.Graph).Set(dst, value);
				}
			}
			protected virtual object Copy(object dpKey, Node src, Node dst, object value)
			{
				return value;
			}
		}
		/// <summary>
		/// Pairs each map registered on the source with a new node map on the target by array
		/// position, and copies each node's value through Copy.
		/// </summary>
		public class NodeMapCopier : GraphCopier.DelegatingGraphCopyFactory
		{
			private INodeMap[] sourceMaps;
			private INodeMap[] targetMaps;
			public NodeMapCopier(GraphCopier.IGraphCopyFactory delegatingFactory) : base(delegatingFactory)
			{
			}
			protected override void OnBeforeCopy(Graph src, Graph dst)
			{
				base.OnBeforeCopy(src, dst);
				// Snapshot taken at BeforeCopy; maps registered on the source after that are not
				// copied.
				this.sourceMaps = src.RegisteredNodeMaps;
				this.targetMaps = new INodeMap[this.sourceMaps.Length];
				for (int i = 0; i < this.sourceMaps.Length; i++)
				{
					this.targetMaps[i] = dst.CreateNodeMap();
				}
			}
			protected override void OnNodeCopied(Node src, Node dst)
			{
				base.OnNodeCopied(src, dst);
				for (int i = 0; i < this.sourceMaps.Length; i++)
				{
					INodeMap sourceMap = this.sourceMaps[i];
					INodeMap targetMap = this.targetMaps[i];
					object value = this.Copy(src, dst, sourceMap.Get(src));
					targetMap.Set(dst, value);
				}
			}
			/// <summary>
			/// Override to transform values; the default returns the same value, so reference types
			/// end up shared by both maps.
			/// </summary>
			protected virtual object Copy(Node src, Node dst, object value)
			{
				return value;
			}
		}
		/// <summary>
		/// Edge counterpart of NodeMapCopier, with the same positional pairing of source and target
		/// maps.
		/// </summary>
		public class EdgeMapCopier : GraphCopier.DelegatingGraphCopyFactory
		{
			private IEdgeMap[] sourceMaps;
			private IEdgeMap[] targetMaps;
			public EdgeMapCopier(GraphCopier.IGraphCopyFactory delegatingFactory) : base(delegatingFactory)
			{
			}
			protected override void OnBeforeCopy(Graph src, Graph dst)
			{
				base.OnBeforeCopy(src, dst);
				this.sourceMaps = src.RegisteredEdgeMaps;
				this.targetMaps = new IEdgeMap[this.sourceMaps.Length];
				for (int i = 0; i < this.sourceMaps.Length; i++)
				{
					this.targetMaps[i] = dst.CreateEdgeMap();
				}
			}
			protected override void OnEdgeCopied(Edge src, Edge dst)
			{
				base.OnEdgeCopied(src, dst);
				for (int i = 0; i < this.sourceMaps.Length; i++)
				{
					IEdgeMap sourceMap = this.sourceMaps[i];
					IEdgeMap targetMap = this.targetMaps[i];
					object value = this.Copy(src, dst, sourceMap.Get(src));
					targetMap.Set(dst, value);
				}
			}
			protected virtual object Copy(Edge src, Edge dst, object value)
			{
				return value;
			}
		}
		/// <summary>
		/// WrapFactory adds one per data provider key. It copies both node and edge values into one
		/// hashed map, skipping null copies so absent values stay absent.
		/// </summary>
		public class DataProviderCopier : GraphCopier.AbstractDataProviderCopier
		{
			public DataProviderCopier(GraphCopier.IGraphCopyFactory delegatingFactory, object dpKey) : base(delegatingFactory, dpKey)
			{
			}
			/// <summary>
			/// One hashed map holds both the node and the edge values, unlike the node map and edge
			/// map used by the other two provider copiers.
			/// </summary>
			protected override DoubleDataProvider CreateDataMap(Graph dst)
			{
				return MapFactory.CreateHashedDataMap();
			}
			protected override void OnNodeCopied(Node src, Node dst)
			{
				base.OnNodeCopied(src, dst);
				IDataAccessor dataProvider = src.Graph.GetDataProvider(this.dpKey);
				if (dataProvider != null)
				{
					object copiedValue = this.Copy(this.dpKey, src, dst, dataProvider.Get(src));
					if (copiedValue != null)
					{
						this.GetOrCreateDataMap(dst.Graph).Set(dst, copiedValue);
					}
				}
			}
			protected override void OnEdgeCopied(Edge src, Edge dst)
			{
				base.OnEdgeCopied(src, dst);
				IDataAccessor dataProvider = src.Graph.GetDataProvider(this.dpKey);
				if (dataProvider != null)
				{
					object copiedValue = this.Copy(this.dpKey, src, dst, dataProvider.Get(src));
					if (copiedValue != null)
					{
						this.GetOrCreateDataMap(dst.Graph).Set(dst, copiedValue);
					}
				}
			}
			protected virtual object Copy(object dpKey, Node src, Node dst, object value)
			{
				return value;
			}
			protected virtual object Copy(object dpKey, Edge src, Edge dst, object value)
			{
				return value;
			}
		}
		/// <summary>
		/// Edge-only counterpart of NodeDataProviderCopier; the copied value is stored even when
		/// null.
		/// </summary>
		public class EdgeDataProviderCopier : GraphCopier.AbstractDataProviderCopier
		{
			public EdgeDataProviderCopier(GraphCopier.IGraphCopyFactory delegatingFactory, object dpKey) : base(delegatingFactory, dpKey)
			{
			}
			protected override DoubleDataProvider CreateDataMap(Graph dst)
			{
				return dst.CreateEdgeMap();
			}
			protected override void OnEdgeCopied(Edge src, Edge dst)
			{
				base.OnEdgeCopied(src, dst);
				IDataAccessor dataProvider = src.Graph.GetDataProvider(this.dpKey);
				if (dataProvider != null)
				{
					object value = dataProvider.Get(src);
					this.GetOrCreateDataMap(dst.Graph).Set(dst, this.Copy(this.dpKey, src, dst, value));
				}
			}
			protected virtual object Copy(object dpKey, Edge src, Edge dst, object value)
			{
				return value;
			}
		}
		/// <summary>
		/// CreateGraph builds a target, and the Create methods receive the original element as a
		/// hint. AfterCopy receives maps from each original node and edge to its copy; the edge map
		/// is null when CreateEdgeMap returns null.
		/// </summary>
		public interface IGraphCopyFactory
		{
			Node CreateNode(Graph targetGraph, Node originalNode);
			Edge CreateEdge2(Graph targetGraph, Node newSource, Node newTarget, Edge originalEdge);
			Graph CreateGraph();
			void BeforeCopy(Graph sourceGraph, Graph targetGraph);
			void AfterCopy(Graph sourceGraph, Graph targetGraph, zaldaNia.jalsaTro.Util.DataMap nodeMap, zaldaNia.jalsaTro.Util.DataMap edgeMap);
		}
	}
}
