using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.UI.Model
{
	using Graph = zaldaNia.jalsaTro.Algorithms.Graph;
	/// <summary>Specialized graph that wraps another graph, based on <see cref="T:Graph"/>.</summary>
	/// <remarks>Wraps another <see cref="T:IGraph"/> using <see cref="T:Graph"/> as
	/// internal representation. Note that graph updates will be required to be synchronized manually.
	/// </remarks>
	public class GraphBridge
	{
		private readonly Graph yGraph;
		private readonly IGraph sourceGraph;
		/// <summary>
		/// Maps each original graph, node and edge to its algorithm counterpart; it is filled only
		/// by Initialize, so later changes to the source graph are not reflected.
		/// </summary>
		private readonly zaldaNia.Canvas.Model.IRemovableMap<object, object> toYMap;
		/// <summary>
		/// Reverse of toYMap; every adapter below uses it to turn an algorithm element back into
		/// its original before reading or writing data.
		/// </summary>
		private readonly zaldaNia.Canvas.Model.IRemovableMap<object, object> toOriginalMap;

		/// <summary>Gets the graph.</summary>
		/// <value>The underlying graph.</value>
		public Graph YGraph
		{
			get
			{
				return yGraph;
			}
		}

		/// <summary>Gets the graph.</summary>
		/// <value>The graph that was used to initialize this instance.</value>
		public IGraph OriginalGraph
		{
			get
			{
				return sourceGraph;
			}
		}

		/// <summary>Creates a new instance using the specified graph.</summary>
		/// <param name="originalGraph">The input graph.</param>
		public GraphBridge(IGraph originalGraph)
		{
			sourceGraph = originalGraph;
			toYMap = new zaldaNia.Canvas.Model.DefaultKeyMap<object, object>();
			toOriginalMap = new zaldaNia.Canvas.Model.DefaultKeyMap<object, object>();
			yGraph = new Graph();
			Initialize(originalGraph);
		}

		/// <summary>
		/// Copies the structure once. The two maps stay exact inverses of each other for the graph,
		/// every node and every edge.
		/// </summary>
		private void Initialize(IGraph graphToCopy)
		{
				Graph graph = this.yGraph;
				// The graphs themselves are mapped too, so a data provider asked about the graph
				// as a whole still finds a key on the other side.
				toOriginalMap[graph] = graphToCopy;
				toYMap[graphToCopy] = graph;
				// Nodes must be copied before edges, because the edge loop looks up its end nodes
				// in toYMap.
				foreach (INode originalNode in graphToCopy.Nodes)
				{
					Node node = graph.CreateNode();
					toOriginalMap[node] = originalNode;
					toYMap[originalNode] = node;
				}
				foreach (IEdge originalEdge in graphToCopy.Edges)
				{
					// The ends come from the owners of the source and target ports. If an owner is
					// not an INode, the cast yields null and the lookup is made with a null key.
					Node node2 = this.GetYNode(originalEdge.SourcePort.Owner as INode);
					Node target = this.GetYNode(originalEdge.TargetPort.Owner as INode);
					Edge edge = graph.CreateEdge(node2, target);
					toOriginalMap[edge] = originalEdge;
					toYMap[originalEdge] = edge;
				}
		}

		/// <summary>Gets the graph node from a node.</summary>
		/// <remarks>The node must belong to this instance.</remarks>
		/// <param name="n">The actual node.</param>
		/// <returns>The equivalent graph node.</returns>
		public INode GetOriginalNode(Node n)
		{
			return toOriginalMap[n] as INode;
		}

		/// <summary>Gets the graph edge from an edge.</summary>
		/// <remarks>The edge must belong to this instance.</remarks>
		/// <param name="e">The actual edge.</param>
		/// <returns>The equivalent graph edge.</returns>
		public IEdge GetOriginalEdge(Edge e)
		{
			return toOriginalMap[e] as IEdge;
		}

		/// <summary>Gets the node from a <see cref="T:Node"/>.</summary>
		/// <param name="n">The node to look up.</param>
		/// <returns>The equivalent jalsaTro.Algorithms.Node instance.</returns>
		public Node GetYNode(INode n)
		{
			return toYMap[n] as Node;
		}

		/// <summary>Gets the edge from a <see cref="T:Edge"/>.</summary>
		/// <param name="e">The edge to look up.</param>
		/// <returns>The equivalent jalsaTro.Algorithms.Edge instance.</returns>
		public Edge GetYEdge(IEdge e)
		{
			return toYMap[e] as Edge;
		}

		/// <summary>Gets the graph edges from a collection of edges.</summary>
		/// <param name="el">The collection of edges.</param>
		/// <returns>The equivalent graph edges.</returns>
		public zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetOriginalEdges(EdgeList el)
		{
				// The capacity is preset from the list count, and the cursor order is kept, so
				// index i in the result matches the i-th element of the input list.
				IList<IEdge> list = new List<IEdge>(el.Count);
				IEdgeCursor edgeCursor = el.Edges();
				while (edgeCursor.Ok)
				{
					list.Add(this.GetOriginalEdge(edgeCursor.Edge));
					edgeCursor.Next();
				}
				return new zaldaNia.Canvas.Model.WrappedListEnumerable<IEdge>(list);
		}

		/// <summary>Gets the graph nodes from a collection of nodes.</summary>
		/// <param name="nl">The collection of nodes.</param>
		/// <returns>The equivalent graph nodes.</returns>
		public zaldaNia.Canvas.Model.IListEnumerable<INode> GetOriginalNodes(NodeList nl)
		{
				IList<INode> list = new List<INode>(nl.Count);
				INodeCursor nodeCursor = nl.Nodes();
				while (nodeCursor.Ok)
				{
					list.Add(this.GetOriginalNode(nodeCursor.Node));
					nodeCursor.Next();
				}
				return new zaldaNia.Canvas.Model.WrappedListEnumerable<INode>(list);
		}

		/// <summary>Returns the graph edges for a collection of edges.</summary>
		/// <param name="el">The list of edges.</param>
		/// <returns>The corresponding list of jalsaTro.Algorithms.Edge instances.</returns>
		public EdgeList ToYEdgeList(IEnumerable<IEdge> el)
		{
				EdgeList edgeList = new EdgeList();
				foreach (IEdge e in el)
				{
					edgeList.Add(this.GetYEdge(e));
				}
				return edgeList;
		}

		/// <summary>Returns the graph nodes for a collection of nodes.</summary>
		/// <param name="nl">The list of nodes.</param>
		/// <returns>The corresponding list of jalsaTro.Algorithms.Node instances.</returns>
		public NodeList ToYNodeList(IEnumerable<INode> nl)
		{
				NodeList nodeList = new NodeList();
				foreach (INode n in nl)
				{
					nodeList.Add(this.GetYNode(n));
				}
				return nodeList;
		}

		/// <summary>Wraps a Canvas mapper as a data provider.</summary>
		/// <param name="mapper">The mapper to be wrapped.</param>
		/// <returns>An instance that wrapps the mapper.</returns>
		public IDataProvider CreateDataProvider<K, V>(zaldaNia.Canvas.Model.IRemovableMap<K, V> mapper) where K : class
		{
			return new GraphBridge.DataProviderAdapter<K, V>(mapper, this);
		}

		/// <summary>Wraps a Canvas mapper delegate as a data provider.</summary>
		/// <returns>An instance that wrapps the mapper.</returns>
		public IDataProvider CreateDataProvider<K, V>(zaldaNia.Canvas.Model.KeyValueMapper<K, V> mapperDelegate) where K : class
		{
			return CreateDataProvider<K, V>(zaldaNia.Canvas.Model.MapperFactory.CreateDelegateMapper<K, V>(mapperDelegate));
		}

		/// <summary>Wraps a jalsaTro node map as a Canvas node mapper.</summary>
		/// <returns>A mapper that wrapps the node map.</returns>
		public zaldaNia.Canvas.Model.IRemovableMap<INode, T0> CreateMap<T0>(INodeMap nodeMap)
		{
			return new GraphBridge.NodeDataMap<T0>(nodeMap, this);
		}

        /// <summary>Wraps a jalsaTro edge map as a Canvas edge mapper.</summary>
		/// <returns>A mapper that wrapps the edge map.</returns>
		public zaldaNia.Canvas.Model.IRemovableMap<IEdge, T0> CreateMap<T0>(IEdgeMap edgeMap)
		{
            return new GraphBridge.EdgeDataMap<T0>(edgeMap, this);
		}

        /// <summary>Wraps a jalsaTro data provider as a Canvas mapper.</summary>
        /// <returns>A mapper that wrapps the data provider.</returns>
        public zaldaNia.Canvas.Model.IRemovableMap<zaldaNia.Canvas.Model.IModelItem, T0> CreateMap<T0>(IDataProvider provider)
        {
            return new GraphBridge.GraphElementDataMap<T0>(provider, this);
        }

		/// <summary>Wraps a Canvas mapper as a jalsaTro data accessor.</summary>
		/// <param name="mapper">The canvas mapper.</param>
		/// <returns>A data accessor that redirects all getter/setter accesses to the mapper.</returns>
		public DoubleDataProvider CreateMutableDataProvider<K, V>(zaldaNia.Canvas.Model.IRemovableMap<K, V> mapper) where K : class
		{
			return new GraphBridge.MutableDataProviderAdapter<K, V>(mapper, this);
		}

		/// <summary>Wraps a Canvas node mapper as a jalsaTro node data accessor.</summary>
		/// <param name="mapper">The canvas node mapper.</param>
		/// <returns>An instance that wrapps the node mapper.</returns>
		public INodeMap CreateNodeMap<V>(zaldaNia.Canvas.Model.IRemovableMap<INode, V> mapper)
		{
			return new GraphBridge.NodeMapAdapter(this.WrapMapper(mapper), this);
		}

		/// <summary>Wraps a Canvas node mapper as a jalsaTro node data accessor.</summary>
		/// <returns>An instance that wrapps the node mapper.</returns>
		public INodeMap CreateNodeMap<V>(zaldaNia.Canvas.Model.KeyValueMapper<INode, V> mapperDelegate)
		{
			return CreateNodeMap<V>(zaldaNia.Canvas.Model.MapperFactory.CreateDelegateMapper<INode, V>(mapperDelegate));
		}

		/// <summary>Wraps a Canvas edge mapper as a jalsaTro edge data accessor.</summary>
		/// <param name="mapper">The canvas edge mapper.</param>
		/// <returns>an instance that wrapps the edge mapper.</returns>
		public IEdgeMap CreateEdgeMap<V>(zaldaNia.Canvas.Model.IRemovableMap<IEdge, V> mapper)
		{
			return new GraphBridge.EdgeMapAdapter(this.WrapMapper(mapper), this);
		}

		/// <summary>Wraps a Canvas edge mapper as a jalsaTro edge data accessor.</summary>
		/// <returns>An instance that wrapps the edge mapper.</returns>
		public IEdgeMap CreateEdgeMap<V>(zaldaNia.Canvas.Model.KeyValueMapper<IEdge, V> mapperDelegate)
		{
			return CreateEdgeMap<V>(zaldaNia.Canvas.Model.MapperFactory.CreateDelegateMapper<IEdge, V>(mapperDelegate));
		}

		private zaldaNia.Canvas.Model.IRemovableMap<object, object> WrapMapper(object mapper)
		{
			if (mapper == null)
			{
				return null;
			}
			// A map already keyed and valued by object needs no adapter.
			if (mapper is zaldaNia.Canvas.Model.IRemovableMap<object, object>)
			{
				return mapper as zaldaNia.Canvas.Model.IRemovableMap<object, object>;
			}
			System.Type type = mapper.GetType();
			// Finds the closed DataMap<K,V> interface so its arguments can build the matching
			// adapter. For example, DataMap<INode, double> yields TypedMapAdapter<INode, double>.
			System.Type type2 = FindDataMapInterface(type);
			if (type2 == null)
			{
				return null;
			}
			System.Type[] genericArguments = type2.GetGenericArguments();
			System.Type type3 = typeof(GraphBridge.TypedMapAdapter<,>);
			// Any failure while building or invoking the adapter constructor ends in a null result
			// instead of an exception.
			try
			{
				System.Type type4 = type3.MakeGenericType(genericArguments);
				return type4.GetConstructor(new System.Type[]
				{
					type
				}).Invoke(new object[]
				{
					mapper
				}) as zaldaNia.Canvas.Model.IRemovableMap<object, object>;
			}
			catch (System.Exception)
			{
			}
			return null;
		}

		private static System.Type FindDataMapInterface(System.Type mapperType)
		{
			System.Type[] interfaces = mapperType.GetInterfaces();
			for (int i = 0; i < interfaces.Length; i++)
			{
				System.Type type = interfaces[i];
				if (type.IsGenericType)
				{
					// A generic type definition has no arguments of its own, so it can only be
					// compared directly. A closed type is compared through its definition.
					if (type.IsGenericTypeDefinition)
					{
						if (type == typeof(zaldaNia.Canvas.Model.IRemovableMap<,>))
						{
							return type;
						}
					}
					else
					{
						if (type.GetGenericTypeDefinition() == typeof(zaldaNia.Canvas.Model.IRemovableMap<,>))
						{
							return type;
						}
					}
				}
			}
			return null;
		}

		private sealed class NodeDataMap<T0> : zaldaNia.Canvas.Model.IRemovableMap<INode, T0>
		{
			private readonly IDataAccessor provider;
			private readonly GraphBridge bridge;
			public NodeDataMap(IDataAccessor provider, GraphBridge bridge)
			{
				this.provider = provider;
				this.bridge = bridge;
			}

			public T0 this[INode key]
			{
				get
				{
					// The provider is read with the algorithm node. If it returns null and T0 is a
					// value type, the cast throws.
					return (T0)this.provider.Get(this.bridge.GetYNode(key));
				}
				set
				{
					// Writing needs the provider to be an INodeMap as well. A read-only provider
					// silently keeps its old value.
					if (this.provider is INodeMap)
					{
						((INodeMap)this.provider).Set(this.bridge.GetYNode(key), value);
					}
				}
			}

			public void RemoveValue(INode key)
			{
			}

		}

        private sealed class GraphElementDataMap<T0> : zaldaNia.Canvas.Model.IRemovableMap<zaldaNia.Canvas.Model.IModelItem, T0>
        {
			private readonly IDataProvider provider;
			private readonly GraphBridge bridge;
			public GraphElementDataMap(IDataProvider provider, GraphBridge bridge)
			{
				this.provider = provider;
				this.bridge = bridge;
			}
			public T0 this[zaldaNia.Canvas.Model.IModelItem key]
			{
				get
				{
					// Nodes and edges are told apart at run time, because one provider may serve
					// both kinds of element.
					if (key is INode)
					{
						return (T0)this.provider.Get(this.bridge.GetYNode((INode)key));
					}
					if (key is IEdge)
					{
						return (T0)this.provider.Get(this.bridge.GetYEdge((IEdge)key));
					}
					// Any key that is neither a node nor an edge reads as the default of T0 and
					// never reaches the provider.
					return default(T0);
				}
				set
				{
					// Writes pass through only when the provider is mutable. Other keys and
					// read-only providers ignore the value.
					if (this.provider is DoubleDataProvider)
					{
						if (key is INode)
						{
							((DoubleDataProvider)this.provider).Set(this.bridge.GetYNode((INode)key), value);
						}
						else
						{
							if (key is IEdge)
							{
								((DoubleDataProvider)this.provider).Set(this.bridge.GetYEdge((IEdge)key), value);
							}
						}
					}
				}
			}
			public void RemoveValue(zaldaNia.Canvas.Model.IModelItem key)
			{
			}
        }

        private sealed class EdgeDataMap<T0> : zaldaNia.Canvas.Model.IRemovableMap<IEdge, T0>
        {
			private readonly IDataAccessor provider;
			private readonly GraphBridge bridge;
			public EdgeDataMap(IDataAccessor provider, GraphBridge bridge)
			{
				this.provider = provider;
				this.bridge = bridge;
			}
			public T0 this[IEdge key]
			{
				get
				{
					return (T0)this.provider.Get(this.bridge.GetYEdge(key));
				}
				set
				{
					// Writing needs the provider to be an IEdgeMap as well. Otherwise the value is
					// dropped.
					if (this.provider is IEdgeMap)
					{
						((IEdgeMap)this.provider).Set(this.bridge.GetYEdge(key), value);
					}
				}
			}
			public void RemoveValue(IEdge key)
			{
			}
        }

        /// <summary>
        /// Exposes a Canvas mapper to algorithms. Each algorithm key is turned into its original
        /// element before the mapper is asked.
        /// </summary>
        private class DataProviderAdapter<T0, T1> : IDataProvider where T0 : class
		{
			private readonly GraphBridge bridge;
			private readonly MapperDataProvider<T0, T1> provider;
			public DataProviderAdapter(zaldaNia.Canvas.Model.IRemovableMap<T0, T1> mapper, GraphBridge bridge)
			{
				this.provider = new MapperDataProvider<T0, T1>(mapper);
				this.bridge = bridge;
			}

			public object Get(object dataHolder)
			{
				// The key must be one this bridge created, the graph, a node or an edge;
				// toOriginalMap is the only translation step.
				return this.provider.Get(this.bridge.toOriginalMap[dataHolder]);
			}

			public int GetInt(object dataHolder)
			{
				return this.provider.GetInt(this.bridge.toOriginalMap[dataHolder]);
			}

			public double GetDouble(object dataHolder)
			{
				return this.provider.GetDouble(this.bridge.toOriginalMap[dataHolder]);
			}

			public bool GetBool(object dataHolder)
			{
				return this.provider.GetBool(this.bridge.toOriginalMap[dataHolder]);
			}

		}

		/// <summary>
		/// Works like DataProviderAdapter and also supports writing, again keyed by the original
		/// element.
		/// </summary>
		private class MutableDataProviderAdapter<T0, T1> : DoubleDataProvider where T0 : class
		{
			private readonly GraphBridge bridge;
			private readonly MapperDataMap<T0, T1> provider;
			public MutableDataProviderAdapter(zaldaNia.Canvas.Model.IRemovableMap<T0, T1> mapper, GraphBridge bridge)
			{
				this.provider = new MapperDataMap<T0, T1>(mapper);
				this.bridge = bridge;
			}

			public object Get(object dataHolder)
			{
				return this.provider.Get(this.bridge.toOriginalMap[dataHolder]);
			}

			public int GetInt(object dataHolder)
			{
				return this.provider.GetInt(this.bridge.toOriginalMap[dataHolder]);
			}

			public double GetDouble(object dataHolder)
			{
				return this.provider.GetDouble(this.bridge.toOriginalMap[dataHolder]);
			}

			public bool GetBool(object dataHolder)
			{
				return this.provider.GetBool(this.bridge.toOriginalMap[dataHolder]);
			}

			public void Set(object dataHolder, object value)
			{
				this.provider.Set(this.bridge.toOriginalMap[dataHolder], value);
			}

			public void SetInt(object dataHolder, int value)
			{
				this.provider.SetInt(this.bridge.toOriginalMap[dataHolder], value);
			}

			public void SetDouble(object dataHolder, double value)
			{
				this.provider.SetDouble(this.bridge.toOriginalMap[dataHolder], value);
			}

			public void SetBool(object dataHolder, bool value)
			{
				this.provider.SetBool(this.bridge.toOriginalMap[dataHolder], value);
			}

		}

		/// <summary>
		/// The node handed in must be an algorithm Node of this bridge; any other object makes the
		/// cast throw.
		/// </summary>
		private class NodeMapAdapter : INodeMap
		{
			private readonly zaldaNia.Canvas.Model.IRemovableMap<object, object> map;
			private readonly GraphBridge bridge;
			public NodeMapAdapter(zaldaNia.Canvas.Model.IRemovableMap<object, object> map, GraphBridge bridge)
			{
				this.map = map;
				this.bridge = bridge;
			}

			public void Set(object node, object value)
			{
				// Algorithm node to original node, so the Canvas map sees the same keys the
				// diagram uses.
				object key = this.bridge.GetOriginalNode((Node)node);
				this.map[key] = value;
			}

			public object Get(object node)
			{
				object key = this.bridge.GetOriginalNode((Node)node);
				return this.map[key];
			}

			public void SetBool(object node, bool value)
			{
				// The value is boxed as bool, so GetBool can unbox it later. The typed setters in
				// this class pair with their getters in the same way.
				this.Set(node, value);
			}

			public bool GetBool(object key)
			{
				// Unboxing needs the exact stored type. For example, a value written with SetInt
				// and read with GetDouble throws InvalidCastException, and a missing (null) value
				// throws as well.
				return (bool)this.Get(key);
			}

			public void SetDouble(object node, double value)
			{
				this.Set(node, value);
			}

			public double GetDouble(object node)
			{
				return (double)this.Get(node);
			}

			public void SetInt(object node, int value)
			{
				this.Set(node, value);
			}

			public int GetInt(object node)
			{
				return (int)this.Get(node);
			}

		}

		/// <summary>
		/// The edge counterpart of NodeMapAdapter. Keys must be algorithm Edges of this bridge.
		/// </summary>
		private class EdgeMapAdapter : IEdgeMap
		{
			private readonly zaldaNia.Canvas.Model.IRemovableMap<object, object> map;
			private readonly GraphBridge bridge;
			public EdgeMapAdapter(zaldaNia.Canvas.Model.IRemovableMap<object, object> map, GraphBridge bridge)
			{
				this.map = map;
				this.bridge = bridge;
			}

			public void Set(object edge, object value)
			{
				object key = this.bridge.GetOriginalEdge((Edge)edge);
				this.map[key] = value;
			}

			public object Get(object edge)
			{
				object key = this.bridge.GetOriginalEdge((Edge)edge);
				return this.map[key];
			}

			public void SetBool(object edge, bool value)
			{
				this.Set(edge, value);
			}

			public bool GetBool(object edge)
			{
				return (bool)this.Get(edge);
			}

			public void SetDouble(object edge, double value)
			{
				this.Set(edge, value);
			}

			public double GetDouble(object edge)
			{
				return (double)this.Get(edge);
			}

			public void SetInt(object edge, int value)
			{
				this.Set(edge, value);
			}

			public int GetInt(object edge)
			{
				// Same rule as for nodes: the stored boxed type must be exactly int.
				return (int)this.Get(edge);
			}

		}

		/// <summary>An internal wrapper data mapper for genericity.</summary>
		/// <typeparam name="T1">The key.</typeparam>
		/// <typeparam name="T2">The value.</typeparam>
		private sealed class TypedMapAdapter<T1, T2> : zaldaNia.Canvas.Model.IRemovableMap<object, object>
		{
			private readonly zaldaNia.Canvas.Model.IRemovableMap<T1, T2> map;
			public TypedMapAdapter(zaldaNia.Canvas.Model.IRemovableMap<T1, T2> map)
			{
				this.map = map;
			}

			public object this[object key]
			{
				get
				{
					// A key of the wrong type reads as null instead of throwing.
					return (key is T1) ? this.map[(T1)key] : null;
				}
				set
				{
					// A write happens only when both key and value have the exact expected types.
					// For example, a boxed int written into a map of double is dropped, because it
					// is not a double.
					if (key is T1)
					{
						if (value is T2)
						{
							T1 key2 = (T1)key;
							T2 value2 = (T2)value;
							this.map[key2] = value2;
						}
					}
				}
			}

			public void RemoveValue(object key)
			{
				// Keys of another type are ignored, which matches how the indexer treats them.
				if (key is T1)
				{
					this.map.RemoveValue((T1)key);
				}
			}
		}

	}
}
