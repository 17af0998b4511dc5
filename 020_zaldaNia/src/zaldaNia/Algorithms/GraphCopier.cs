using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace zaldaNia.Algorithms
{

  /// <summary>
  /// Provides methods to copy a given graph along with the data structures that are registered with it.
  /// </summary>
  /// <remarks>
  /// This class copies the graph structure itself (nodes and edges). Depending on its settings it also copies
  /// the node and edge data maps and the data providers that are registered with the original graph.
  /// The actual creation of copies is delegated to a <see cref="ICopyFactory"/>.
  /// </remarks>
  internal  class GraphCopier
  {
    private GraphCopier.ICopyFactory copyFactory;
    private bool copyDataProviders;
    private bool copyNodeDataMaps;
    private bool copyEdgeDataMaps;

    /// <summary>
    /// Gets or sets a value indicating whether node data maps are copied.
    /// </summary>
    /// <value>
    /// Defaults to <see langword="false"/>.
    /// </value>
    public virtual bool CopyNodeDataMaps
    {
      get { return copyNodeDataMaps; }
      set { this.copyNodeDataMaps = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether edge data maps are copied.
    /// </summary>
    /// <value>
    /// Defaults to <see langword="false"/>.
    /// </value>
    public virtual bool CopyEdgeDataMaps
    {
      get { return copyEdgeDataMaps; }
      set { this.copyEdgeDataMaps = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the data providers registered with the graph are copied.
    /// </summary>
    /// <value>
    /// Defaults to <see langword="false"/>.
    /// </value>
    public virtual bool CopyDataProviders
    {
      get { return copyDataProviders; }
      set { this.copyDataProviders = value; }
    }

    /// <summary>
    /// Creates a new copier using the specified copy factory.
    /// </summary>
    /// <param name="copyFactory">The factory to create copy graphs, nodes and edges with.</param>
    /// <exception cref="ArgumentNullException"><paramref name="copyFactory"/> was <see langword="null"/>.</exception>
    public GraphCopier(GraphCopier.ICopyFactory copyFactory)
    {
      if (copyFactory == null)
      {
        throw new ArgumentNullException("copyFactory");
      }
      this.copyFactory = copyFactory;
    }

    /// <summary>
    /// Copies all nodes and edges of the given graph into the given copy graph.
    /// </summary>
    /// <param name="graphToCopy">The graph to copy.</param>
    /// <param name="copyGraph">The graph to copy into.</param>
    /// <returns>The list of the created node copies.</returns>
    public virtual Cqsf Copy(zaldaNia.Algorithms.Graph graphToCopy, zaldaNia.Algorithms.Graph copyGraph)
    {
      return this.Copy(graphToCopy, GetNodeCursor(graphToCopy), copyGraph);
    }

    /// <summary>
    /// Creates a copy of the given graph.
    /// </summary>
    /// <param name="graphToCopy">The graph to copy.</param>
    /// <returns>The copy graph.</returns>
    public virtual zaldaNia.Algorithms.Graph Copy(zaldaNia.Algorithms.Graph graphToCopy)
    {
      return this.Copy(graphToCopy, GetNodeCursor(graphToCopy));
    }

    /// <summary>
    /// Creates a new graph that contains copies of the given nodes of the original graph
    /// and of the edges between them.
    /// </summary>
    /// <param name="graphToCopy">The graph to copy.</param>
    /// <param name="nodesToCopy">The nodes to copy.</param>
    /// <returns>The copy graph.</returns>
    public virtual zaldaNia.Algorithms.Graph Copy(zaldaNia.Algorithms.Graph graphToCopy, gqJh nodesToCopy)
    {
      GraphCopier.ICopyFactory factory = this.CreateDelegatingFactory(this.copyFactory, graphToCopy);
      zaldaNia.Algorithms.Graph copyGraph = this.CreateCopyGraph(factory, graphToCopy);
      this.CopyCore(factory, graphToCopy, nodesToCopy, null, copyGraph);
      return copyGraph;
    }

    /// <summary>
    /// Gets or sets the copy factory used by this copier.
    /// </summary>
    /// <exception cref="ArgumentNullException">The value to set was <see langword="null"/>.</exception>
    public virtual GraphCopier.ICopyFactory CopyFactory
    {
      get { return copyFactory; }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        this.copyFactory = value;
      }
    }

    /// <summary>
    /// Creates a copy graph for the given original graph using the specified copy factory.
    /// </summary>
    /// <param name="factory">The factory to create the copy graph.</param>
    /// <param name="original">The original graph.</param>
    /// <returns>A new graph.</returns>
    protected virtual zaldaNia.Algorithms.Graph CreateCopyGraph(GraphCopier.ICopyFactory factory, zaldaNia.Algorithms.Graph original)
    {
      return factory.CreateGraph();
    }

    private GraphCopier.ICopyFactory CreateDelegatingFactory(GraphCopier.ICopyFactory factory, zaldaNia.Algorithms.Graph original)
    {
      if (this.copyNodeDataMaps)
      {
        factory = new GraphCopier.NodeDataMapCopyFactory(factory);
      }
      if (this.copyEdgeDataMaps)
      {
        factory = new GraphCopier.EdgeDataMapCopyFactory(factory);
      }
      if (this.copyDataProviders)
      {
        object[] keys = original.Ujbc;
        for (int i = 0; i < keys.Length; i++)
        {
          factory = new GraphCopier.DataProviderCopyFactory(factory, keys[i]);
        }
      }
      return factory;
    }

    /// <summary>
    /// Copies the given nodes of the original graph and the edges between them into the given copy graph.
    /// </summary>
    /// <param name="graphToCopy">The graph to copy.</param>
    /// <param name="nodesToCopy">The nodes to copy.</param>
    /// <param name="copyGraph">The graph to copy into.</param>
    /// <returns>The list of the created node copies.</returns>
    public virtual Cqsf Copy(zaldaNia.Algorithms.Graph graphToCopy, gqJh nodesToCopy, zaldaNia.Algorithms.Graph copyGraph)
    {
      return this.CopyCore(this.CreateDelegatingFactory(this.copyFactory, graphToCopy), graphToCopy, nodesToCopy, null, copyGraph);
    }

    /// <summary>
    /// Copies the given nodes and edges of the original graph into the given copy graph.
    /// </summary>
    /// <param name="graphToCopy">The graph to copy.</param>
    /// <param name="nodesToCopy">The nodes to copy.</param>
    /// <param name="edgesToCopy">The edges to copy. If <see langword="null"/>, all edges of the original graph are considered.</param>
    /// <param name="copyGraph">The graph to copy into.</param>
    /// <returns>The list of the created node copies.</returns>
    public virtual Cqsf Copy(zaldaNia.Algorithms.Graph graphToCopy, gqJh nodesToCopy, fqJR edgesToCopy, zaldaNia.Algorithms.Graph copyGraph)
    {
      return this.CopyCore(this.CreateDelegatingFactory(this.copyFactory, graphToCopy), graphToCopy, nodesToCopy, edgesToCopy, copyGraph);
    }

    private Cqsf CopyCore(GraphCopier.ICopyFactory factory, zaldaNia.Algorithms.Graph original, gqJh nodes, fqJR edges, zaldaNia.Algorithms.Graph copy)
    {
      this.InitializeCopyFactory(factory, original, copy);
      Cqsf copiedNodes = new Cqsf();
      System.Collections.Generic.IDictionary<object, object> nodeMap = this.CreateNodeMap();
      System.Collections.Generic.IDictionary<object, object> edgeMap = this.CreateEdgeMap();
      bool sameGraph = ReferenceEquals(original, copy);
      if (sameGraph)
      {
        nodes = new Cqsf(nodes).iqsw();
      }
      while (nodes.vj5N())
      {
        rAp6 node = nodes.qjnJ;
        rAp6 nodeCopy = this.CreateNodeCopy(factory, copy, node);
        nodeMap[node] = nodeCopy;
        copiedNodes.Add(nodeCopy);
        nodes.fj57();
      }
      fqJR edgeCursor = edges != null ? edges : this.GetEdgeCursor(original);
      if (sameGraph)
      {
        edgeCursor = new Phhn(edgeCursor).thhs();
      }
      while (edgeCursor.vj5N())
      {
        zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
        rAp6 source = edge.Source;
        rAp6 target = edge.Target;
        rAp6 sourceCopy = (rAp6)nodeMap[source];
        rAp6 targetCopy = (rAp6)nodeMap[target];
        if (sourceCopy != null && targetCopy != null)
        {
          zaldaNia.Algorithms.Edge edgeCopy = this.CreateEdgeCopy(factory, copy, sourceCopy, targetCopy, edge);
          if (edgeMap != null)
          {
            edgeMap[edge] = edgeCopy;
          }
        }
        edgeCursor.fj57();
      }
      this.CopyData(factory, original, copy, nodeMap, edgeMap);
      return copiedNodes;
    }

    /// <summary>
    /// Initializes the given copy factory before the actual copy operations start.
    /// </summary>
    /// <param name="factory">The copy factory to configure.</param>
    /// <param name="original">The original graph.</param>
    /// <param name="copy">The copy graph.</param>
    protected virtual void InitializeCopyFactory(GraphCopier.ICopyFactory factory, zaldaNia.Algorithms.Graph original, zaldaNia.Algorithms.Graph copy)
    {
      factory.Initialize(original, copy);
    }

    /// <summary>
    /// Copies the data structures of a graph.
    /// </summary>
    /// <param name="factory">The factory to copy the data structures with.</param>
    /// <param name="original">The original graph.</param>
    /// <param name="copy">The copy graph.</param>
    /// <param name="nodeMap">The map from original nodes to their copies.</param>
    /// <param name="edgeMap">The map from original edges to their copies.</param>
    protected virtual void CopyData(GraphCopier.ICopyFactory factory, zaldaNia.Algorithms.Graph original, zaldaNia.Algorithms.Graph copy, System.Collections.Generic.IDictionary<object, object> nodeMap, System.Collections.Generic.IDictionary<object, object> edgeMap)
    {
      factory.CopyGraphData(original, copy, nodeMap, edgeMap);
    }

    /// <summary>
    /// Factory method for the map from original edges to their copies.
    /// </summary>
    /// <returns>A new map, or <see langword="null"/> if edges need not be mapped.</returns>
    protected virtual System.Collections.Generic.IDictionary<object, object> CreateEdgeMap()
    {
      return new Bqwq();
    }

    /// <summary>
    /// Creates a new edge in the copy graph for an edge of the original graph using the specified copy factory.
    /// </summary>
    /// <param name="factory">The factory to create the copy edge.</param>
    /// <param name="copy">The copy graph.</param>
    /// <param name="sourceCopy">The copy of the source node of the edge to copy.</param>
    /// <param name="targetCopy">The copy of the target node of the edge to copy.</param>
    /// <param name="edgeToCopy">The original edge to copy.</param>
    /// <returns>The copy edge.</returns>
    protected virtual zaldaNia.Algorithms.Edge CreateEdgeCopy(GraphCopier.ICopyFactory factory, zaldaNia.Algorithms.Graph copy, rAp6 sourceCopy, rAp6 targetCopy, zaldaNia.Algorithms.Edge edgeToCopy)
    {
      return factory.CopyEdge(copy, sourceCopy, targetCopy, edgeToCopy);
    }

    /// <summary>
    /// Returns the edges of the given graph that are copied if no edges are specified.
    /// </summary>
    /// <param name="graph">The original graph.</param>
    /// <returns>A cursor over the edges of the graph.</returns>
    protected virtual fqJR GetEdgeCursor(zaldaNia.Algorithms.Graph graph)
    {
      return graph.Cjbp();
    }

    /// <summary>
    /// Creates a new node in the copy graph for an original node using the specified copy factory.
    /// </summary>
    /// <param name="factory">The factory to create the copy node.</param>
    /// <param name="copy">The copy graph.</param>
    /// <param name="originalNode">The original node.</param>
    /// <returns>The copy node.</returns>
    protected virtual rAp6 CreateNodeCopy(GraphCopier.ICopyFactory factory, zaldaNia.Algorithms.Graph copy, rAp6 originalNode)
    {
      return factory.CopyNode(copy, originalNode);
    }

    /// <summary>
    /// Factory method for the map from original nodes to their copies.
    /// </summary>
    /// <returns>A new map.</returns>
    protected virtual System.Collections.Generic.IDictionary<object, object> CreateNodeMap()
    {
      return new Bqwq();
    }

    /// <summary>
    /// Returns the nodes of the given graph that are copied if no nodes are specified.
    /// </summary>
    /// <param name="graph">The original graph.</param>
    /// <returns>A cursor over the nodes of the graph.</returns>
    protected virtual gqJh GetNodeCursor(zaldaNia.Algorithms.Graph graph)
    {
      return graph.Vjbm();
    }

    /// <summary>
    /// This abstract base class should be used for copy factories that
    /// delegate certain tasks to other copy factories.
    /// </summary>
    private abstract class DelegatingCopyFactory : GraphCopier.ICopyFactory
    {
      private readonly GraphCopier.ICopyFactory delegatingFactory;

      /// <summary>
      /// Creates a new instance with the specified delegating copy factory.
      /// </summary>
      /// <param name="delegatingFactory">The copy factory to delegate the creation of graphs, nodes and edges to.</param>
      /// <exception cref="ArgumentNullException"><paramref name="delegatingFactory"/> was 
      /// <see langword="null"/>.</exception>
      protected DelegatingCopyFactory(GraphCopier.ICopyFactory delegatingFactory)
      {
        if (delegatingFactory == null)
        {
          throw new ArgumentNullException("delegatingFactory");
        }
        this.delegatingFactory = delegatingFactory;
      }

      /// <summary>
      /// Calls <see cref="OnInitialize"/> and then initializes the delegating factory.
      /// </summary>
      public virtual void Initialize(zaldaNia.Algorithms.Graph original, zaldaNia.Algorithms.Graph copy)
      {
        OnInitialize(original, copy);
        this.delegatingFactory.Initialize(original, copy);
      }

      /// <summary>
      /// Lets the delegating factory copy the graph data and then calls <see cref="OnCopyGraphData"/>.
      /// </summary>
      public virtual void CopyGraphData(zaldaNia.Algorithms.Graph original, zaldaNia.Algorithms.Graph copy, System.Collections.Generic.IDictionary<object, object> nodeMap, System.Collections.Generic.IDictionary<object, object> edgeMap)
      {
        this.delegatingFactory.CopyGraphData(original, copy, nodeMap, edgeMap);
        OnCopyGraphData(original, copy, nodeMap, edgeMap);
      }

      /// <summary>
      /// Uses the delegating copy factory to create a copy node and then calls <see cref="OnNodeCopied"/>
      /// if an original node was given.
      /// </summary>
      public virtual rAp6 CopyNode(zaldaNia.Algorithms.Graph copy, rAp6 original)
      {
        rAp6 nodeCopy = this.delegatingFactory.CopyNode(copy, original);
        if (original != null)
        {
          OnNodeCopied(original, nodeCopy);
        }
        return nodeCopy;
      }

      /// <summary>
      /// Uses the delegating copy factory to create the copy graph.
      /// </summary>
      public virtual zaldaNia.Algorithms.Graph CreateGraph()
      {
        return this.delegatingFactory.CreateGraph();
      }

      /// <summary>
      /// Called before any elements are copied to the copy graph.
      /// This implementation does nothing.
      /// </summary>
      protected virtual void OnInitialize(zaldaNia.Algorithms.Graph original, zaldaNia.Algorithms.Graph copy)
      {
      }

      /// <summary>
      /// Called after all nodes and edges have been copied.
      /// This implementation does nothing.
      /// </summary>
      /// <param name="original">The original graph.</param>
      /// <param name="copy">The copy graph.</param>
      /// <param name="nodeMap">The map from original nodes to their copies.</param>
      /// <param name="edgeMap">The map from original edges to their copies.</param>
      protected virtual void OnCopyGraphData(zaldaNia.Algorithms.Graph original, zaldaNia.Algorithms.Graph copy, System.Collections.Generic.IDictionary<object, object> nodeMap, System.Collections.Generic.IDictionary<object, object> edgeMap)
      {
      }

      /// <summary>
      /// Called after a node has been copied.
      /// This implementation does nothing.
      /// </summary>
      /// <param name="original">The original node.</param>
      /// <param name="nodeCopy">The copy node.</param>
      protected virtual void OnNodeCopied(rAp6 original, rAp6 nodeCopy)
      {
      }

      /// <summary>
      /// Called after an edge has been copied.
      /// This implementation does nothing.
      /// </summary>
      /// <param name="original">The original edge.</param>
      /// <param name="edgeCopy">The copy edge.</param>
      protected virtual void OnEdgeCopied(zaldaNia.Algorithms.Edge original, zaldaNia.Algorithms.Edge edgeCopy)
      {
      }

      /// <summary>
      /// Uses the delegating copy factory to create a copy edge and then calls <see cref="OnEdgeCopied"/>
      /// if an original edge was given.
      /// </summary>
      public virtual zaldaNia.Algorithms.Edge CopyEdge(zaldaNia.Algorithms.Graph copy, rAp6 sourceCopy, rAp6 targetCopy, zaldaNia.Algorithms.Edge original)
      {
        zaldaNia.Algorithms.Edge edgeCopy = this.delegatingFactory.CopyEdge(copy, sourceCopy, targetCopy, original);
        if (original != null)
        {
          OnEdgeCopied(original, edgeCopy);
        }
        return edgeCopy;
      }
    }

    /// <summary>
    /// Base class for copy factories that copy data registered with a graph
    /// under a given key.
    /// </summary>
    private abstract class LookupCopyFactory : GraphCopier.DelegatingCopyFactory
    {
      protected readonly object contextKey;
      private CAMh targetMap;

      /// <summary>
      /// Creates a new instance with the given delegating factory and
      /// the given key that is used to look up the data to copy.
      /// </summary>
      /// <param name="delegatingFactory">The factory to delegate to.</param>
      /// <param name="contextKey">The key to use to look up data to copy.</param>
      protected LookupCopyFactory(GraphCopier.ICopyFactory delegatingFactory, object contextKey) : base(delegatingFactory)
      {
        this.contextKey = contextKey;
      }

      protected override void OnInitialize(zaldaNia.Algorithms.Graph original, zaldaNia.Algorithms.Graph copy)
      {
        base.OnInitialize(original, copy);
        if (copy.ijb7(this.contextKey) != null)
        {
          this.targetMap = (CAMh)copy.ijb7(this.contextKey);
        }
        else
        {
          this.targetMap = this.CreateDataMap(copy);
          copy.ujeh(this.contextKey, this.targetMap);
        }
      }

      /// <summary>
      /// Factory method to create the map that holds the copied data.
      /// </summary>
      protected abstract CAMh CreateDataMap(zaldaNia.Algorithms.Graph copy);

      protected virtual CAMh GetDataMap(zaldaNia.Algorithms.Graph copy)
      {
        if (this.targetMap == null)
        {
          this.targetMap = this.CreateDataMap(copy);
        }
        return this.targetMap;
      }
    }

    /// <summary>
    /// A copy factory that copies the node data maps of the original graph.
    /// </summary>
    private class NodeDataMapCopyFactory : GraphCopier.DelegatingCopyFactory
    {
      private NqCc[] sourceMaps;
      private NqCc[] targetMaps;

      /// <summary>
      /// Creates a new copy factory instance that uses the given copy factory
      /// for delegation.
      /// </summary>
      /// <param name="delegatingFactory">The copy factory to use for delegation.</param>
      /// <exception cref="ArgumentNullException"><paramref name="delegatingFactory"/> is <see langword="null"/>.</exception>
      public NodeDataMapCopyFactory(GraphCopier.ICopyFactory delegatingFactory) : base(delegatingFactory)
      {
      }

      /// <summary>
      /// Creates a node map in the copy graph for each node map of the original graph.
      /// </summary>
      protected override void OnInitialize(zaldaNia.Algorithms.Graph original, zaldaNia.Algorithms.Graph copy)
      {
        base.OnInitialize(original, copy);
        this.sourceMaps = original.jjbB;
        this.targetMaps = new NqCc[sourceMaps.Length];
        for (int i = 0; i < sourceMaps.Length; i++)
        {
          this.targetMaps[i] = copy.IjbT();
        }
      }

      protected override void OnNodeCopied(rAp6 original, rAp6 nodeCopy)
      {
        base.OnNodeCopied(original, nodeCopy);
        for (int i = 0; i < this.sourceMaps.Length; i++)
        {
          NqCc sourceMap = this.sourceMaps[i];
          NqCc targetMap = this.targetMaps[i];
          object value = this.CopyValue(original, nodeCopy, sourceMap.Get(original));
          targetMap.Set(nodeCopy, value);
        }
      }

      /// <summary>
      /// Creates a copy of the data object stored in the original graph.
      /// This default implementation returns the given original object, 
      /// clients may override.
      /// </summary>
      /// <param name="originalNode">The original node.</param>
      /// <param name="nodeCopy">The node on which the data should be set.</param>
      /// <param name="original">The original data object. May be <see langword="null"/>.</param>
      /// <returns>A data object to be stored in the copy graph. May be <see langword="null"/>.</returns>
      protected virtual object CopyValue(rAp6 originalNode, rAp6 nodeCopy, object original)
      {
        return original;
      }
    }

    /// <summary>
    /// A copy factory that copies the edge data maps of the original graph.
    /// </summary>
    private class EdgeDataMapCopyFactory : GraphCopier.DelegatingCopyFactory
    {
      private XqXT[] sourceMaps;
      private XqXT[] targetMaps;

      /// <summary>
      /// Creates a new copy factory instance that uses the given copy factory
      /// for delegation.
      /// </summary>
      /// <param name="delegatingFactory">The copy factory to use for delegation.</param>
      /// <exception cref="ArgumentNullException"><paramref name="delegatingFactory"/> is <see langword="null"/>.</exception>
      public EdgeDataMapCopyFactory(GraphCopier.ICopyFactory delegatingFactory) : base(delegatingFactory)
      {
      }

      /// <summary>
      /// Creates an edge map in the copy graph for each edge map of the original graph.
      /// </summary>
      protected override void OnInitialize(zaldaNia.Algorithms.Graph original, zaldaNia.Algorithms.Graph copy)
      {
        base.OnInitialize(original, copy);
        this.sourceMaps = original.ojbe;
        this.targetMaps = new XqXT[sourceMaps.Length];
        for (int i = 0; i < sourceMaps.Length; i++)
        {
          this.targetMaps[i] = copy.Cjb0();
        }
      }

      protected override void OnEdgeCopied(zaldaNia.Algorithms.Edge original, zaldaNia.Algorithms.Edge edgeCopy)
      {
        base.OnEdgeCopied(original, edgeCopy);
        for (int i = 0; i < this.sourceMaps.Length; i++)
        {
          XqXT sourceMap = this.sourceMaps[i];
          XqXT targetMap = this.targetMaps[i];
          object value = this.CopyValue(original, edgeCopy, sourceMap.Get(original));
          targetMap.Set(edgeCopy, value);
        }
      }

      /// <summary>
      /// Creates a copy of the data object stored in the original graph.
      /// This default implementation returns the given original object, 
      /// clients may override.
      /// </summary>
      /// <param name="originalEdge">The original edge.</param>
      /// <param name="edgeCopy">The edge on which the data should be set.</param>
      /// <param name="original">The original data object. May be <see langword="null"/>.</param>
      /// <returns>A data object to be stored in the copy graph. May be <see langword="null"/>.</returns>
      protected virtual object CopyValue(zaldaNia.Algorithms.Edge originalEdge, zaldaNia.Algorithms.Edge edgeCopy, object original)
      {
        return original;
      }
    }

    /// <summary>
    /// A copy factory that copies the data provider registered with the original graph under a given key.
    /// </summary>
    private class DataProviderCopyFactory : GraphCopier.LookupCopyFactory
    {
      /// <summary>
      /// Creates a new copy factory instance that uses the given copy factory
      /// for delegation.
      /// </summary>
      /// <param name="delegatingFactory">The copy factory to use for delegation.</param>
      /// <param name="contextKey">The key of the data provider to copy.</param>
      public DataProviderCopyFactory(GraphCopier.ICopyFactory delegatingFactory, object contextKey) : base(delegatingFactory, contextKey)
      {
      }

      protected override CAMh CreateDataMap(zaldaNia.Algorithms.Graph copy)
      {
        return uhOT.ehOg();
      }

      protected override void OnNodeCopied(rAp6 original, rAp6 nodeCopy)
      {
        base.OnNodeCopied(original, nodeCopy);
        IDataProvider provider = original.Graph.ijb7(contextKey);
        if (provider != null)
        {
          object value = CopyValue(contextKey, original, nodeCopy, provider.Get(original));
          if (value != null)
          {
            GetDataMap(nodeCopy.Graph).Set(nodeCopy, value);
          }
        }
      }

      protected override void OnEdgeCopied(zaldaNia.Algorithms.Edge original, zaldaNia.Algorithms.Edge edgeCopy)
      {
        base.OnEdgeCopied(original, edgeCopy);
        IDataProvider provider = original.Graph.ijb7(contextKey);
        if (provider != null)
        {
          object value = CopyValue(contextKey, original, edgeCopy, provider.Get(original));
          if (value != null)
          {
            GetDataMap(edgeCopy.Graph).Set(edgeCopy, value);
          }
        }
      }

      /// <summary>
      /// Creates a copy of the data object stored in the original graph.
      /// This default implementation returns the given original object, 
      /// clients may override.
      /// </summary>
      /// <param name="key">The key of the data provider.</param>
      /// <param name="originalNode">The original node.</param>
      /// <param name="nodeCopy">The node on which the data should be set.</param>
      /// <param name="original">The original data object. May be <see langword="null"/>.</param>
      /// <returns>A data object to be stored in the copy graph. May be <see langword="null"/>.</returns>
      protected virtual object CopyValue(object key, rAp6 originalNode, rAp6 nodeCopy, object original)
      {
        return original;
      }

      /// <summary>
      /// Creates a copy of the data object stored in the original graph.
      /// This default implementation returns the given original object, 
      /// clients may override.
      /// </summary>
      /// <param name="key">The key of the data provider.</param>
      /// <param name="originalEdge">The original edge.</param>
      /// <param name="edgeCopy">The edge on which the data should be set.</param>
      /// <param name="original">The original data object. May be <see langword="null"/>.</param>
      /// <returns>A data object to be stored in the copy graph. May be <see langword="null"/>.</returns>
      protected virtual object CopyValue(object key, zaldaNia.Algorithms.Edge originalEdge, zaldaNia.Algorithms.Edge edgeCopy, object original)
      {
        return original;
      }
    }

    /// <summary>
    /// Creates the copy graph and the copies of nodes and edges, and copies the data of a graph.
    /// </summary>
    internal  interface ICopyFactory
    {
      rAp6 CopyNode(zaldaNia.Algorithms.Graph copy, rAp6 original);

      zaldaNia.Algorithms.Edge CopyEdge(zaldaNia.Algorithms.Graph copy, rAp6 sourceCopy, rAp6 targetCopy, zaldaNia.Algorithms.Edge original);

      zaldaNia.Algorithms.Graph CreateGraph();

      void Initialize(zaldaNia.Algorithms.Graph original, zaldaNia.Algorithms.Graph copy);

      void CopyGraphData(zaldaNia.Algorithms.Graph original, zaldaNia.Algorithms.Graph copy, System.Collections.Generic.IDictionary<object, object> nodeMap, System.Collections.Generic.IDictionary<object, object> edgeMap);
    }
  }
}
