/*
 * Builds an algorithm Graph that mirrors chosen nodes and edges of an IGraph and keeps two tables,
 * toSubgraph and toOriginal, that translate elements in each direction. The constructor fills both
 * tables, nodes before edges, and every conversion method and nested adapter only reads them
 * afterwards. The As methods wrap data so that values stored against one graph's elements can be
 * read or written through the other's: some adapters take subgraph keys and look up original-keyed
 * data, others take original keys and look up subgraph-keyed data. Typed mappers are bridged to
 * untyped ones by reflection in ToObjectMapper.
 */
using System;
using System.Collections.Generic;
using AlgorithmCore;
using GraphCore;
using Edge = zaldaNia.Algorithms.Edge;
using Graph = zaldaNia.Algorithms.Graph;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
  /// <summary>
  /// Copies a subset of a graph into an algorithm graph and maps elements and data between both graphs.
  /// </summary>
  public class SubgraphView
  {
    [NotNull]
    private readonly Graph subgraph;
    [NotNull]
    private readonly IGraph sourceGraph;
    /// <summary>
    /// Maps original elements, and the original graph itself, to their subgraph counterparts;
    /// written only in the constructor.
    /// </summary>
    [NotNull]
    private readonly EdgeBoundMap<object, object> toSubgraph;
    /// <summary>
    /// Maps subgraph nodes, edges and the subgraph itself back to original objects; the nested data
    /// adapters read it directly to translate incoming keys.
    /// </summary>
    [NotNull]
    private readonly EdgeBoundMap<object, object> toOriginal;

    [NotNull]
    public Graph Subgraph
    {
      get { return subgraph; }
    }

    [NotNull]
    public IGraph SourceGraph
    {
      get { return sourceGraph; }
    }

    public SubgraphView([NotNull] IGraph originalGraph, [Nullable] IEnumerable<INode> subgraphNodes = null, [Nullable] IEnumerable<IEdge> subgraphEdges = null)
    {
      if (originalGraph == null)
      {
        throw new ArgumentNullException("originalGraph");
      }
      sourceGraph = originalGraph;
      toSubgraph = new NodeDictionary<object, object>();
      toOriginal = new NodeDictionary<object, object>();
      subgraph = new Graph();
      // Membership is checked only for subsets the caller passed; when a list is omitted the
      // graph's own nodes or edges are taken, which need no check.
      bool checkNodes = subgraphNodes != null;
      bool checkEdges = subgraphEdges != null;
      subgraphNodes = subgraphNodes ?? originalGraph.GetNodes();
      subgraphEdges = subgraphEdges ?? originalGraph.GetEdges();
      // The two graphs are mapped to each other as well, so a key that is the subgraph object
      // itself resolves to the original graph like any element does.
      toOriginal[subgraph] = originalGraph;
      toSubgraph[originalGraph] = subgraph;

      // Nodes are copied before edges because the edge loop finds endpoints through ToSubNode;
      // each occurrence in the node subset creates its own subgraph node.
      foreach (INode node in subgraphNodes)
      {
        if (checkNodes && !originalGraph.Contains(node))
        {
          throw new ArgumentException("Node subset contains nodes not in the graph", "subgraphNodes");
        }
        NodeRef subNode = subgraph.CreateNode();
        toOriginal[subNode] = node;
        toSubgraph[node] = subNode;
      }

      foreach (IEdge edge in subgraphEdges)
      {
        if (checkEdges && !originalGraph.Contains(edge))
        {
          throw new ArgumentException("Edge subset contains edges not in the graph", "subgraphEdges");
        }
        INode source = EdgeEndpoints.GetSourceIndex(edge);
        INode target = EdgeEndpoints.GetTargetIndex(edge);
        // A null endpoint aborts construction with InvalidGraphException; per its message, this
        // covers edges that end at other edges rather than at nodes.
        if (source == null || target == null)
        {
          throw new InvalidGraphException("The graph contains edge to edge connections.");
        }
        NodeRef subSource = ToSubNode(source);
        NodeRef subTarget = ToSubNode(target);
        // An edge is copied only when ToSubNode yields a node for both ends; otherwise it is
        // skipped without error and gets no entry in either table.
        if (subSource != null && subTarget != null)
        {
          Edge subEdge = subgraph.CreateEdge(subSource, subTarget);
          toOriginal[subEdge] = edge;
          toSubgraph[edge] = subEdge;
        }
      }
    }

    /// <summary>
    /// Each of the four lookups reads one table and filters with 'as', so a stored value of another
    /// type gives null rather than a cast exception.
    /// </summary>
    [Nullable]
    public INode ToOriginalNode([NotNull] NodeRef node)
    {
      return toOriginal[node] as INode;
    }

    [Nullable]
    public IEdge ToOriginalEdge([NotNull] Edge edge)
    {
      return toOriginal[edge] as IEdge;
    }

    [Nullable]
    public NodeRef ToSubNode([NotNull] INode node)
    {
      return toSubgraph[node] as NodeRef;
    }

    [Nullable]
    public Edge ToSubEdge([NotNull] IEdge edge)
    {
      return toSubgraph[edge] as Edge;
    }

    [NotNull]
    public zaldaNia.Utils.IListEnumerable<IEdge> ToOriginalEdges([NotNull] EdgeCollection edges)
    {
      if (edges == null)
      {
        throw new ArgumentNullException("edges");
      }
      // Keeps input order and length: one entry per cursor position, including null wherever
      // ToOriginalEdge gives null.
      IList<IEdge> result = new List<IEdge>(edges.Count);
      for (EdgeCursor cursor = edges.Edges(); cursor.Ok(); cursor.Next())
      {
        result.Add(ToOriginalEdge(cursor.Edge()));
      }
      return new BendList<IEdge>(result);
    }

    [NotNull]
    public zaldaNia.Utils.IListEnumerable<INode> ToOriginalNodes([NotNull] NodeGroup nodes)
    {
      if (nodes == null)
      {
        throw new ArgumentNullException("nodes");
      }
      // Same walk for nodes, pre-sized from nodes.Count; entries follow cursor order and may be
      // null where ToOriginalNode gives null.
      IList<INode> result = new List<INode>(nodes.Count);
      for (NodeIdSource cursor = nodes.Nodes(); cursor.Ok(); cursor.Next())
      {
        result.Add(ToOriginalNode(cursor.Node()));
      }
      return new BendList<INode>(result);
    }

    [NotNull]
    public EdgeCollection ToSubEdgeList([NotNull] IEnumerable<IEdge> edges)
    {
      if (edges == null)
      {
        throw new ArgumentNullException("edges");
      }
      // Adds ToSubEdge's result for every input edge in input order, without filtering out null
      // results.
      EdgeCollection result = new EdgeCollection();
      foreach (IEdge edge in edges)
      {
        result.Add(ToSubEdge(edge));
      }
      return result;
    }

    [NotNull]
    public NodeGroup ToSubNodeList([NotNull] IEnumerable<INode> nodes)
    {
      if (nodes == null)
      {
        throw new ArgumentNullException("nodes");
      }
      // Adds ToSubNode's result for every input node in order, again without filtering nulls.
      NodeGroup result = new NodeGroup();
      foreach (INode node in nodes)
      {
        result.Add(ToSubNode(node));
      }
      return result;
    }

    /// <summary>
    /// Exposes an original-keyed mapper to code that queries with subgraph elements:
    /// DataProviderAdapter maps each key through toOriginal before reading.
    /// </summary>
    [NotNull]
    public IDataProvider AsDataProvider<TKey, TValue>([NotNull] EdgeBoundMap<TKey, TValue> mapper) where TKey : class
    {
      if (mapper == null)
      {
        throw new ArgumentNullException("mapper");
      }
      return new DataProviderAdapter<TKey, TValue>(mapper, this);
    }

    /// <summary>
    /// Builds a mapper from the delegate with MapperFactory.FromGetter and wraps it exactly as
    /// AsDataProvider does.
    /// </summary>
    [NotNull]
    public IDataProvider AsDataProviderFromGetter<TKey, TValue>([NotNull] MapperGetter<TKey, TValue> getter) where TKey : class
    {
      if (getter == null)
      {
        throw new ArgumentNullException("getter");
      }
      return AsDataProvider<TKey, TValue>(MapperFactory.FromGetter<TKey, TValue>(getter));
    }

    /// <summary>
    /// Reverse direction: a provider keyed by subgraph nodes is read through original nodes, each
    /// key being mapped with ToSubNode first.
    /// </summary>
    [NotNull]
    public EdgeBoundMap<INode, TValue> AsNodeMap<TValue>([NotNull] Cost nodeMap)
    {
      if (nodeMap == null)
      {
        throw new ArgumentNullException("nodeMap");
      }
      return new NodeIndexerAdapter<TValue>(nodeMap, this);
    }

    [NotNull]
    public EdgeBoundMap<IEdge, TValue> AsEdgeMap<TValue>([NotNull] Capacity edgeMap)
    {
      if (edgeMap == null)
      {
        throw new ArgumentNullException("edgeMap");
      }
      return new EdgeIndexerAdapter<TValue>(edgeMap, this);
    }

    /// <summary>
    /// Accepts nodes and edges alike as keys, translating each with ToSubNode or ToSubEdge
    /// according to its runtime type.
    /// </summary>
    [NotNull]
    public EdgeBoundMap<GraphElement, TValue> AsElementMap<TValue>([NotNull] IDataProvider dataProvider)
    {
      if (dataProvider == null)
      {
        throw new ArgumentNullException("dataProvider");
      }
      return new ElementIndexerAdapter<TValue>(dataProvider, this);
    }

    /// <summary>
    /// Read-write form of AsDataProvider: reads and writes both translate subgraph keys to original
    /// keys before reaching the wrapped mapper.
    /// </summary>
    [NotNull]
    public IDataWriter AsWritableDataProvider<TKey, TValue>([NotNull] EdgeBoundMap<TKey, TValue> mapper) where TKey : class
    {
      if (mapper == null)
      {
        throw new ArgumentNullException("mapper");
      }
      return new WritableNodeProviderAdapter<TKey, TValue>(mapper, this);
    }

    /// <summary>
    /// The typed mapper is first bridged to an untyped one by ToObjectMapper, so NodeMapAdapter can
    /// pass the original node as a plain object key.
    /// </summary>
    [NotNull]
    public Cost AsNodeDataMap<TValue>([NotNull] EdgeBoundMap<INode, TValue> mapper)
    {
      if (mapper == null)
      {
        throw new ArgumentNullException("mapper");
      }
      return new NodeMapAdapter(ToObjectMapper(mapper), this);
    }

    [NotNull]
    public Cost AsNodeDataMapFromGetter<TValue>([NotNull] MapperGetter<INode, TValue> getter)
    {
      if (getter == null)
      {
        throw new ArgumentNullException("getter");
      }
      return AsNodeDataMap<TValue>(MapperFactory.FromGetter<INode, TValue>(getter));
    }

    /// <summary>
    /// Edge counterpart of AsNodeDataMap, translating subgraph edges to original edges on every
    /// access.
    /// </summary>
    [NotNull]
    public Capacity AsEdgeDataMap<TValue>([NotNull] EdgeBoundMap<IEdge, TValue> mapper)
    {
      if (mapper == null)
      {
        throw new ArgumentNullException("mapper");
      }
      return new EdgeMapAdapter(ToObjectMapper(mapper), this);
    }

    [NotNull]
    public Capacity AsEdgeDataMapFromGetter<TValue>([NotNull] MapperGetter<IEdge, TValue> getter)
    {
      if (getter == null)
      {
        throw new ArgumentNullException("getter");
      }
      return AsEdgeDataMap<TValue>(MapperFactory.FromGetter<IEdge, TValue>(getter));
    }

    /// <summary>
    /// An object-typed mapper is used as is; any other is wrapped in a MapperAdapter built by
    /// reflection for its own key and value types. A null mapper, a type with no EdgeBoundMap
    /// interface, or any exception during construction, such as Invoke on a null constructor,
    /// yields null.
    /// </summary>
    private static EdgeBoundMap<object, object> ToObjectMapper(object mapper)
    {
      if (mapper == null)
      {
        return null;
      }
      if (mapper is EdgeBoundMap<object, object>)
      {
        return mapper as EdgeBoundMap<object, object>;
      }
      Type mapperType = mapper.GetType();
      Type mapperInterface = FindMapperInterface(mapperType);
      if (mapperInterface == null)
      {
        return null;
      }
      // For a mapper implementing EdgeBoundMap<INode, double> the arguments are INode and double,
      // which gives MapperAdapter<INode, double>.
      Type[] typeArguments = mapperInterface.GetGenericArguments();
      Type adapterType = typeof(MapperAdapter<,>);
      try
      {
        return adapterType.MakeGenericType(typeArguments)
          .GetConstructor(new Type[] { mapperType })
          .Invoke(new object[] { mapper }) as EdgeBoundMap<object, object>;
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Returns the first interface, in GetInterfaces order, that is EdgeBoundMap&lt;,&gt; either as
    /// the open definition or constructed with type arguments, and null when none matches.
    /// </summary>
    private static Type FindMapperInterface(Type type)
    {
      Type[] interfaces = type.GetInterfaces();
      for (int i = 0; i < interfaces.Length; i++)
      {
        Type candidate = interfaces[i];
        if (!candidate.IsGenericType)
        {
          continue;
        }
        if (candidate.IsGenericTypeDefinition)
        {
          if (candidate == typeof(EdgeBoundMap<,>))
          {
            return candidate;
          }
        }
        else if (candidate.GetGenericTypeDefinition() == typeof(EdgeBoundMap<,>))
        {
          return candidate;
        }
      }
      return null;
    }

    /// <summary>
    /// Presents a subgraph-keyed provider as a map keyed by original nodes.
    /// </summary>
    private sealed class NodeIndexerAdapter<TValue> : EdgeBoundMap<INode, TValue>
    {
      private readonly IDataProvider provider;
      private readonly SubgraphView view;

      public NodeIndexerAdapter(IDataProvider provider, SubgraphView view)
      {
        this.provider = provider;
        this.view = view;
      }

      public TValue this[INode node]
      {
        get
        {
          // A null value becomes default(TValue), so an int map reads 0 for a node without data; a
          // non-null value of another type throws InvalidCastException on the unboxing cast.
          object value = provider.GetObject(view.ToSubNode(node));
          if (value != null)
          {
            return (TValue)value;
          }
          return default(TValue);
        }
        set
        {
          // Writes happen only through a Cost provider; for any other provider the assignment is
          // ignored without error.
          if (provider is Cost)
          {
            ((Cost)provider).Set(view.ToSubNode(node), value);
          }
        }
      }
    }

    /// <summary>
    /// Like NodeIndexerAdapter but keyed by any graph element; the key's runtime type decides
    /// whether a node or an edge lookup is made.
    /// </summary>
    private sealed class ElementIndexerAdapter<TValue> : EdgeBoundMap<GraphElement, TValue>
    {
      private readonly IDataProvider provider;
      private readonly SubgraphView view;

      public ElementIndexerAdapter(IDataProvider provider, SubgraphView view)
      {
        this.provider = provider;
        this.view = view;
      }

      public TValue this[GraphElement item]
      {
        get
        {
          if (item is INode)
          {
            object nodeValue = provider.GetObject(view.ToSubNode((INode)item));
            if (nodeValue == null)
            {
              return default(TValue);
            }
            return (TValue)nodeValue;
          }
          if (item is IEdge)
          {
            object edgeValue = provider.GetObject(view.ToSubEdge((IEdge)item));
            if (edgeValue == null)
            {
              return default(TValue);
            }
            return (TValue)edgeValue;
          }
          // A key that is neither INode nor IEdge reads as default(TValue).
          return default(TValue);
        }
        set
        {
          // Writing needs an IDataWriter provider; other providers, and keys that are neither
          // nodes nor edges, turn the set into a no-op.
          if (provider is IDataWriter)
          {
            if (item is INode)
            {
              ((IDataWriter)provider).Set(view.ToSubNode((INode)item), value);
            }
            else if (item is IEdge)
            {
              ((IDataWriter)provider).Set(view.ToSubEdge((IEdge)item), value);
            }
          }
        }
      }
    }

    /// <summary>
    /// Edge counterpart of NodeIndexerAdapter, translating original edges with ToSubEdge and
    /// writing only through a Capacity provider.
    /// </summary>
    private sealed class EdgeIndexerAdapter<TValue> : EdgeBoundMap<IEdge, TValue>
    {
      private readonly IDataProvider provider;
      private readonly SubgraphView view;

      public EdgeIndexerAdapter(IDataProvider provider, SubgraphView view)
      {
        this.provider = provider;
        this.view = view;
      }

      public TValue this[IEdge edge]
      {
        get
        {
          object value = provider.GetObject(view.ToSubEdge(edge));
          if (value != null)
          {
            return (TValue)value;
          }
          return default(TValue);
        }
        set
        {
          if (provider is Capacity)
          {
            ((Capacity)provider).Set(view.ToSubEdge(edge), value);
          }
        }
      }
    }

    /// <summary>
    /// Read-only provider: every typed getter maps the subgraph key through the view's toOriginal
    /// table, then delegates to a DataProviderMap built over the caller's mapper.
    /// </summary>
    private class DataProviderAdapter<TKey, TValue> : IDataProvider where TKey : class
    {
      private readonly SubgraphView view;
      private readonly DataProviderMap<TKey, TValue> provider;

      public DataProviderAdapter(EdgeBoundMap<TKey, TValue> mapper, SubgraphView view)
      {
        provider = new DataProviderMap<TKey, TValue>(mapper);
        this.view = view;
      }

      public object GetObject(object key)
      {
        return provider.GetObject(view.toOriginal[key]);
      }

      public int GetInt32(object key)
      {
        return provider.GetInt32(view.toOriginal[key]);
      }

      public double GetDouble(object key)
      {
        return provider.GetDouble(view.toOriginal[key]);
      }

      public bool GetBoolean(object key)
      {
        return provider.GetBoolean(view.toOriginal[key]);
      }
    }

    /// <summary>
    /// Read-write twin of DataProviderAdapter; each getter and setter translates its key through
    /// toOriginal before calling the wrapped WritableDataMap.
    /// </summary>
    private class WritableNodeProviderAdapter<TKey, TValue> : IDataWriter, IDataProvider, IDataMutator where TKey : class
    {
      private readonly SubgraphView view;
      private readonly WritableDataMap<TKey, TValue> map;

      public WritableNodeProviderAdapter(EdgeBoundMap<TKey, TValue> mapper, SubgraphView view)
      {
        map = new WritableDataMap<TKey, TValue>(mapper);
        this.view = view;
      }

      public object GetObject(object key)
      {
        return map.GetObject(view.toOriginal[key]);
      }

      public int GetInt32(object key)
      {
        return map.GetInt32(view.toOriginal[key]);
      }

      public double GetDouble(object key)
      {
        return map.GetDouble(view.toOriginal[key]);
      }

      public bool GetBoolean(object key)
      {
        return map.GetBoolean(view.toOriginal[key]);
      }

      public void Set(object key, object value)
      {
        map.Set(view.toOriginal[key], value);
      }

      public void SetInt32(object key, int value)
      {
        map.SetInt32(view.toOriginal[key], value);
      }

      public void SetDouble(object key, double value)
      {
        map.SetDouble(view.toOriginal[key], value);
      }

      public void SetBoolean(object key, bool value)
      {
        map.SetBoolean(view.toOriginal[key], value);
      }
    }

    /// <summary>
    /// Subgraph-keyed node data stored in an untyped mapper of original nodes; each key must be a
    /// NodeRef or the cast throws InvalidCastException.
    /// </summary>
    private class NodeMapAdapter : Cost, IDataProvider, IDataMutator, IDataWriter
    {
      private readonly EdgeBoundMap<object, object> mapper;
      private readonly SubgraphView view;

      public NodeMapAdapter(EdgeBoundMap<object, object> mapper, SubgraphView view)
      {
        this.mapper = mapper;
        this.view = view;
      }

      public void Set(object key, object value)
      {
        object node = view.ToOriginalNode((NodeRef)key);
        mapper[node] = value;
      }

      public object GetObject(object key)
      {
        object node = view.ToOriginalNode((NodeRef)key);
        return mapper[node];
      }

      /// <summary>
      /// The typed setters box the value and go through Set, so all values live in the one untyped
      /// mapper.
      /// </summary>
      public void SetBoolean(object key, bool value)
      {
        Set(key, value);
      }

      public bool GetBoolean(object key)
      {
        object value = GetObject(key);
        // Null and values that are not IConvertible read as false; others go through
        // Convert.ToBoolean, so a stored 0 gives false and 1 gives true.
        return value is IConvertible && Convert.ToBoolean(value);
      }

      public void SetDouble(object key, double value)
      {
        Set(key, value);
      }

      public double GetDouble(object key)
      {
        object value = GetObject(key);
        if (!(value is IConvertible))
        {
          return 0d;
        }
        return Convert.ToDouble(value);
      }

      public void SetInt32(object key, int value)
      {
        Set(key, value);
      }

      public int GetInt32(object key)
      {
        // Null or non-convertible values read as 0; Convert.ToInt32 rounds half to even, so a
        // stored 2.5 reads as 2 and 3.5 as 4.
        object value = GetObject(key);
        if (!(value is IConvertible))
        {
          return 0;
        }
        return Convert.ToInt32(value);
      }
    }

    /// <summary>
    /// Mirror of NodeMapAdapter for edges: each key must be an algorithm Edge, which is mapped to
    /// its original edge before the untyped mapper is read or written.
    /// </summary>
    private class EdgeMapAdapter : Capacity, IDataProvider, IDataMutator, IDataWriter
    {
      private readonly EdgeBoundMap<object, object> mapper;
      private readonly SubgraphView view;

      public EdgeMapAdapter(EdgeBoundMap<object, object> mapper, SubgraphView view)
      {
        this.mapper = mapper;
        this.view = view;
      }

      public void Set(object key, object value)
      {
        object edge = view.ToOriginalEdge((Edge)key);
        mapper[edge] = value;
      }

      public object GetObject(object key)
      {
        object edge = view.ToOriginalEdge((Edge)key);
        return mapper[edge];
      }

      public void SetBoolean(object key, bool value)
      {
        Set(key, value);
      }

      public bool GetBoolean(object key)
      {
        object value = GetObject(key);
        return value is IConvertible && Convert.ToBoolean(value);
      }

      public void SetDouble(object key, double value)
      {
        Set(key, value);
      }

      public double GetDouble(object key)
      {
        object value = GetObject(key);
        if (!(value is IConvertible))
        {
          return 0d;
        }
        return Convert.ToDouble(value);
      }

      public void SetInt32(object key, int value)
      {
        Set(key, value);
      }

      public int GetInt32(object key)
      {
        object value = GetObject(key);
        if (!(value is IConvertible))
        {
          return 0;
        }
        return Convert.ToInt32(value);
      }
    }

    /// <summary>
    /// Lets a typed mapper serve as an untyped one by checking key and value types at runtime.
    /// </summary>
    private sealed class MapperAdapter<TKey, TValue> : EdgeBoundMap<object, object>
    {
      private readonly EdgeBoundMap<TKey, TValue> mapper;

      public MapperAdapter(EdgeBoundMap<TKey, TValue> mapper)
      {
        this.mapper = mapper;
      }

      public object this[object key]
      {
        get
        {
          // A key of the wrong type, including null, reads as null instead of throwing.
          if (key is TKey)
          {
            TKey typedKey = (TKey)key;
            return mapper[typedKey];
          }
          return null;
        }
        set
        {
          // Both key and value must match the mapper's types; a null value fails 'is TValue', so
          // it is never stored and the previous value stays.
          if (key is TKey && value is TValue)
          {
            TKey typedKey = (TKey)key;
            TValue typedValue = (TValue)value;
            mapper[typedKey] = typedValue;
          }
        }
      }
    }
  }
}
