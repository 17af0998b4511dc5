using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Graph;

namespace zxGs
{
  public class F31w
    {
        private readonly ox6I graph;
        private readonly List<W31c> nodeSources = new List<W31c>();
        private readonly IDictionary<object, INode> nodesById = new Dictionary<object, INode>();
        private readonly HashSet<object> touchedIds = new HashSet<object>();
        private readonly IDictionary<INode, object> itemsByNode = new Dictionary<INode, object>();
        internal readonly Y3IH G3kx = new Y3IH();

        private readonly IDictionary<object, IDictionary<zxZu, IDictionary<object, sxyv>>> styleRows = 
          new Dictionary<object, IDictionary<zxZu, IDictionary<object, sxyv>>>();
        private readonly IDictionary<object, IDictionary<zxZu, IDictionary<object, object>>> tagRows = 
          new Dictionary<object, IDictionary<zxZu, IDictionary<object, object>>>();
        
        private List<Action<J37Y<F31w>>> jobQueue;
        private IDictionary<object, INode> nodesByItem;
        private readonly J37Y<F31w> builderEngine;
        private bool isBuilt;

        /// <summary>
        /// Initializes a new instance of the <see cref="F31w" /> class.
        /// </summary>
        /// <param name="graph">If provided, the nodes and edges are added to the provided graph.</param>
        public F31w([CanBeNull] ox6I graph = null)
        {
            // Without a graph argument, a new nxtG becomes the container.
            this.graph = graph ?? new nxtG();
            // Registers this instance, the graph, the lookups, the style and tag row accessors and
            // the event forwarders with the engine. It is stored only after every registration is
            // done.
            var engine = new J37Y<F31w>();
            engine.a(this);
            engine.a(Graph);
            engine.a(new Func<object, INode>(FindNode));
            engine.a(new Func<object, bool>(HasNode));
            engine.b(new Func<object, bool>(HasNodeNoDelete));
            engine.a(new Action<object, object, Action<INode>>(G3kx.K3Ik));
            engine.a(new Action<sxyv, object>(T05W));
            engine.b(new Action<sxyv, object>(m0Uo));
            engine.c(new Action<sxyv, object>(q05E));
            engine.a(new Action<object, txO9, object>(OnEdgeCreated));
            engine.b(new Action<object, txO9, object>(OnEdgeUpdated));
            engine.c(new Action<object, txO9, object>(OnEdgeDeleted));
            engine.d(new Action<object, txO9, object>(OnEdgeRecreated));
            engine.a(new Func<object, zxZu, IDictionary<object, sxyv>>(GetStyleRow));
            engine.a(new Func<object, zxZu, IDictionary<object, object>>(GetTagRow));
            builderEngine = engine;
        }

        /// <summary>
        /// Gets the <see cref="ox6I"/> that is associated with this instance and
        /// that serves as the container for the graph this instance populates.
        /// </summary>
        [Fxfb]
        public ox6I Graph
        {
            get { return graph; }
        }

        /// <summary>
        /// Creates a dedicated data collector <see cref="c3kf{item}"/> for the given data items
        /// and registers it with this instance.
        /// </summary>
        /// <remarks>
        /// This method performs only the creation and registration of the data collectors.
        /// The association is performed when <see cref="S0Uf()"/> is called. If the instance
        /// needs to be updated later, use <see cref="e0Ud()"/> instead.
        /// </remarks>
        /// <typeparam name="ItemType">The type of the data.</typeparam>
        /// <param name="data">The data.</param>
        /// <param name="idProvider">The id provider.</param>
        /// <returns></returns>
        [Fxfb]
        public c3kf<ItemType> x31x<ItemType>([Fxfb] IEnumerable<ItemType> data, [CanBeNull] V3vy<ItemType> idProvider = null)
    {
      // The provider delegates read Graph lazily, so they use whatever Graph holds when they are
      // invoked.
      var nodesSource = new a3vl<ItemType>
      {
        l3vt = new v3Iy(() => Graph.w0lk)
      };
      var handler = new o32C<ItemType>
      {
        m3HW = new R3I9(() => Graph.M0lp),
      };
      var collector = new c3kf<ItemType>(nodesSource, handler, idProvider);
      o31V(data, collector);
      return collector;
    }
    /// <summary>
    /// Creates a dedicated data collector <see cref="c3kf{item}"/> for the given data items
    /// and registers it with this instance.
    /// </summary>
    /// <remarks>
    /// This method defaults the source's data provider to the graph's <see cref="ox6I.B0oo"/>,
    /// the style's data provider to <see cref="ox6I.M0lp"/> and accepts every item.
    /// </remarks>
    /// <remarks>
    /// This method performs only the creation and registration of the data collectors.
    /// The association is performed when <see cref="S0Uf()"/> is called. If the instance
    /// needs to be updated later, use <see cref="e0Ud()"/> instead.
    /// </remarks>
    /// <typeparam name="ItemType">The type of the data.</typeparam>
    /// <param name="data">The data.</param>
    /// <param name="idProvider">The id provider.</param>
    /// <returns></returns>
    [Fxfb]
    public c3kf<ItemType> c313<ItemType>([Fxfb] IEnumerable<ItemType> data, [CanBeNull] V3vy<ItemType> idProvider = null)
    {
      // Unlike x31x, this uses Graph.B0oo as the source provider and sets a filter that accepts
      // every item.
      var nodesSource = new a3vl<ItemType>
      {
        l3vt = new v3Iy(() => Graph.B0oo),
        r3vH = _ => true,
      };
      var handler = new o32C<ItemType>
      {
        m3HW = new R3I9(() => Graph.M0lp),
      };
      var collector = new c3kf<ItemType>(nodesSource, handler, idProvider);
      o31V(data, collector);
      return collector;
    }

    /// <summary>
    /// Registers the given data items with a given <paramref name="nodesSource"/>.
    /// </summary>
    /// <remarks>
    /// This method may be called several times for different data sets.
    /// </remarks>
    /// <param name="data">The data. If this parameter is <c>null</c>, the nodesSource shows no nodes.</param>
    /// <param name="nodesSource">The collector.</param>
    /// <typeparam name="ItemType">The type of the data.</typeparam>
    public void o31V<ItemType>([Fxfb] IEnumerable<ItemType> data, [Fxfb] c3kf<ItemType> nodesSource)
    {
      // Each call adds a new entry, even for a collector that is already registered.
      nodeSources.Add(new z3kj<ItemType>(nodesSource, data));
    }

    /// <summary>
    /// Associates a new data set with a given <paramref name="nodesSource"/>.
    /// </summary>
    /// <typeparam name="ItemType">The type of the data.</typeparam>
    /// <param name="nodesSource">The nodes source.</param>
    /// <param name="data">The data.</param>
    public void z31g<ItemType>([Fxfb] c3kf<ItemType> nodesSource, [Fxfb] IEnumerable<ItemType> data)
    {
      // Only the first registration for this collector is updated. If o31V was called more than
      // once with the same collector, later entries keep their old data.
      var entry = (z3kj<ItemType>) nodeSources.FirstOrDefault(z => z is z3kj<ItemType> && ((z3kj<ItemType>) z).P3ka == nodesSource);
      if (entry == null)
      {
        throw new ArgumentException("nodesSource not part of this GraphBuilder", "nodesSource");
      }

      // The new data takes effect on the next S0Uf or e0Ud. Nothing is rebuilt here.
      entry.v3k8 = data;
    }

    /// <summary>
    /// Populates the associated <see cref="Graph"/> with nodes and edges
    /// according to the data items specified with this instance.
    /// </summary>
    /// <exception cref="InvalidOperationException">If too many recursions happened.
    /// This might indicate a cycle in the graph structure established by the supplied data.</exception>
    [Fxfb]
    public virtual ox6I S0Uf()
    {
      // A full build discards all node and item mappings. nodesByItem is set to null so that i0Uy
      // rebuilds it lazily from the new itemsByNode.
      jobQueue = new List<Action<J37Y<F31w>>>();
      nodesById.Clear();
      itemsByNode.Clear();
      nodesByItem = null;
      G3kx.p3IJ();

      EnqueueInitialJobs();
      ProcessJobs();

      // G3kx.B3I1 and builderEngine.x37z run after all jobs are finished. They follow the same
      // order in e0Ud.
      G3kx.B3I1();
      builderEngine.x37z();

      // Marks that the first build is done, so from now on e0Ud takes the incremental path.
      isBuilt = true;
      return Graph;
    }

    /// <summary>
    /// Refreshes the graph from the current data. Before the first build it does a full S0Uf.
    /// Afterwards it keeps existing nodes and removes those whose ids were not touched during this
    /// refresh.
    /// </summary>
    public virtual void e0Ud()
    {
      if (!isBuilt)
      {
        S0Uf();
      }
      else
      {
        jobQueue = new List<Action<J37Y<F31w>>>();
        G3kx.p3IJ();
        EnqueueUpdateJobs();
        ProcessJobs();
        G3kx.B3I1();
        // This must run after ProcessJobs, because only then does touchedIds hold every id seen in
        // this refresh. Running it earlier would delete nodes whose items still exist.
        RemoveObsoleteNodes();
        // Cleared after removal so the next refresh starts with no ids marked. The initial build
        // never adds to this set.
        touchedIds.Clear();
        builderEngine.x37z();
      }
    }

    /// <summary>
    /// Gets the node in <see cref="Graph"/> created for the given id.
    /// </summary>
    /// <param name="id">The item id.</param>
    /// <returns>The node. May be <c>null</c> if no node has been created for the id.</returns>
    [CanBeNull]
    public virtual INode r0UL<IdType>([Fxfb] IdType id)
    {
      return nodesById.TryGetValue(id, out INode existingNode) ? existingNode : null;
    }

    /// <summary>
    /// Gets the node in <see cref="Graph"/> created for the given data item.
    /// </summary>
    /// <remarks>
    /// To find a <see cref="INode"/> by id, use <see cref="r0UL{IdType}"/>.
    /// </remarks>
    /// <param name="item">The item.</param>
    /// <returns>The node. May be <c>null</c> if no node has been created for the item.</returns>
    [CanBeNull]
    public virtual INode i0Uy<ItemType>([Fxfb] ItemType item)
    {
      // The reverse lookup is built on first use only. After that, UpdateLookup and
      // RemoveFromLookup keep it in step. If two nodes share an equal item, whichever entry is
      // enumerated last wins.
      if (nodesByItem == null)
      {
        nodesByItem = new Dictionary<object, INode>();
        foreach (var entry in itemsByNode)
        {
          var node = entry.Key;
          var dataItem = entry.Value;
          nodesByItem[dataItem] = node;
        }
      }

      return nodesByItem.TryGetValue(item, out INode value) ? value : null;
    }

    /// <summary>
    /// Gets the data item from which the node was created.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns>The data item. May be <c>null</c> of the node was not created by this instance.</returns>
    [CanBeNull]
    public virtual object H0UZ([Fxfb] INode node)
    {
      return itemsByNode.TryGetValue(node, out object existingItem) ? existingItem : null;
    }

    /// <summary>
    /// Gets the data item from which the edge was created.
    /// </summary>
    /// <param name="edge">The edge.</param>
    /// <returns>The data item. May be <c>null</c> of the edge was not created by this instance.</returns>
    [CanBeNull]
    public virtual object H0UZ([Fxfb] txO9 edge)
    {
      // An edge's data item is the item of the node returned by Xx6i.wx6k. It is null if that node
      // was not created here.
      var targetNode = Xx6i.wx6k(edge);
      return itemsByNode.TryGetValue(targetNode, out object existingItem) ? existingItem : null;
    }

    /// <summary>
    /// Runs the queued jobs against the engine until none are left.
    /// </summary>
    private void ProcessJobs()
    {
      // The limit counts every job run in this call, across all rounds, and throws when the count
      // reaches it. A cyclic data structure that keeps enqueuing jobs therefore fails with an
      // exception instead of looping forever.
      const int recursionLimit = 4194304;
      int count = 0;
      while (true)
      {
        while (jobQueue.Count > 0)
        {
          if (++count == recursionLimit)
          {
            throw new InvalidOperationException("Recursion limit reached.");
          }
          // Jobs are taken from the end of the list, so processing is last in, first out. A job
          // enqueued while another runs is handled before older pending jobs, which makes the walk
          // depth-first.
          var action = jobQueue[jobQueue.Count - 1];
          jobQueue.RemoveAt(jobQueue.Count - 1);
          action(builderEngine);
        }
        // G3kx.b3IA runs once the queue is empty and may enqueue further jobs. The outer loop
        // repeats until a round ends with nothing new queued.
        G3kx.b3IA();

        if (jobQueue.Count <= 0)
        {
          break;
        }
      }
    }

    /// <summary>
    /// Adds initial jobs for source items to the job queue.
    /// </summary>
    private void EnqueueInitialJobs()
    {
      foreach (var source in nodeSources)
      {
        t31R(source.C0NE);
      }
    }

    /// <summary>
    /// Adds update jobs for source items to the job queue.
    /// </summary>
    private void EnqueueUpdateJobs()
    {
      foreach (var source in nodeSources)
      {
        t31R(source.c0Nc);
      }
    }

    /// <summary>
    /// Removes obsolete instances.
    /// </summary>
    private void RemoveObsoleteNodes()
    {
      // Iterates over a snapshot because RemoveNodeMapping removes entries from nodesById during
      // the loop.
      foreach (var mapping in nodesById.ToList())
      {
        var id = mapping.Key;
        var node = mapping.Value;
        if (!touchedIds.Contains(id))
        {
          var associatedItem = itemsByNode[node];
          // The node may already have been removed from the graph elsewhere. In that case only the
          // mapping is dropped and no edges are touched.
          if (graph.BSo8(node))
          {
            // Every edge returned by Pxv8 is removed here, and each is reported with this
            // node's own item. This matches H0UZ(edge), which takes an edge's item from its target
            // node.
            foreach (var incomingEdge in Xx6i.Pxv8(graph, node).ToList())
            {
              RemoveEdge(incomingEdge, associatedItem);
              RemoveRows(incomingEdge);
            }

            // Edges from wxva are reported with the item of the node that owns their target port.
            // The list is copied because removing edges changes the graph being enumerated.
            foreach (var edge in Xx6i.wxva(graph, node).ToList())
            {
              // Looks up itemsByNode by the target's owner, so that owner must still be mapped or
              // the indexer throws.
              RemoveEdge(edge, itemsByNode[(INode) edge.TargetPort.Owner]);
              RemoveRows(edge);
            }

            graph.Remove(node);
          }

          // The mapping is dropped whether or not the node was still in the graph, so NodeDeleted
          // is raised in both cases.
          RemoveNodeMapping(id, node, associatedItem);
        }
      }
    }

    private void RemoveNodeMapping(object id, INode node, object associatedItem)
    {
      nodesById.Remove(id);
      // NodeDeleted is raised before the item mapping is removed. Handlers calling H0UZ(node)
      // during the event still get the item.
      e0Qz(node, associatedItem);
      itemsByNode.Remove(node);
      RemoveFromLookup(associatedItem);
      RemoveRows(node);
    }

    /// <summary>
    /// Does nothing until i0Uy has built the lookup, because the full rebuild there picks up the
    /// current state.
    /// </summary>
    private void RemoveFromLookup(object associatedItem)
    {
      // update lookup
      if (nodesByItem != null)
      {
        nodesByItem.Remove(associatedItem);
      }
    }

    /// <summary>
    /// The node's item is passed in because the edge is already gone when handlers run. EdgeDeleted
    /// is raised even if the edge was no longer in the graph.
    /// </summary>
    private void RemoveEdge(txO9 edge, object associatedItem)
    {
      // raise after removal
      if (graph.BSo8(edge))
        graph.Remove(edge);
      g0CW(edge, associatedItem);
    }

    /// <summary>
    /// Enqueues a job.
    /// </summary>
    /// <param name="job">The job.</param>
    internal void t31R(Action<J37Y<F31w>> job)
    {
      jobQueue.Add(job);
    }

    /// <summary>
    /// Callback for nodes created during a full build. It does not mark the id as touched and
    /// raises NodeCreated.
    /// </summary>
    internal Action<object, INode, object> b31G<ItemType>(c3kf<ItemType> collector)
    {
      return (id, node, item) =>
      {
        nodesById[id] = node;
        itemsByNode[node] = item;
        UpdateLookup(item, node);
        G3kx.S3IT(id, node);
        P0CP(node, item);

        // The follow-up work for the node is queued, not run here, so it executes in the job loop
        // under the recursion limit.
        t31R(job => collector.k3kl(job, node, item));
      };
    }

    /// <summary>
    /// existingItem is removed first so that a node whose item was replaced is not still found
    /// under the old item.
    /// </summary>
    private void UpdateLookup(object item, INode node, object existingItem=null)
    {
      // update lookup
      if (nodesByItem != null)
      {
        if (existingItem != null)
        {
          nodesByItem.Remove(existingItem);
        }
        nodesByItem[item] = node;
      }
    }

    /// <summary>
    /// Associates the specified data item with the specified node.
    /// </summary>
    /// <typeparam name="ItemType">The type of the data.</typeparam>
    /// <param name="collector">The node collector.</param>
    /// <returns></returns>
    internal Action<object, INode, object> s31j<ItemType>(c3kf<ItemType> collector)
    {
      return (id, node, item) =>
      {
        nodesById[id] = node;
        itemsByNode[node] = item;
        UpdateLookup(item, node);
        touchedIds.Add(id);
        G3kx.S3IT(id, node);
        P0CP(node, item);

        t31R(job => collector.U3kr(job, node, item));
      };
    }

    /// <summary>
    /// Callback for existing nodes matched during a refresh. It raises NodeUpdated instead of
    /// NodeCreated.
    /// </summary>
    internal Action<object, INode, object> m318<ItemType>(c3kf<ItemType> collector)
    {
      return (id, node, item) =>
      {
        nodesById[id] = node;
        // The node must already be in itemsByNode, otherwise the indexer throws
        // KeyNotFoundException.
        var existingItem = itemsByNode[node];
        itemsByNode[node] = item;
        UpdateLookup(item, node, existingItem);
        touchedIds.Add(id);
        G3kx.S3IT(id, node);
        h0Ul(node, item);

        t31R(job => collector.U3kr(job, node, item));
      };
    }

    /// <summary>
    /// Returns the nodes with the given <see cref="object"/> 
    /// if one exists or null.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    internal INode FindNode(object id)
    {
      // If a mapped node has been removed from the graph outside this instance, its mapping is
      // dropped and NodeDeleted is raised. null is then returned as if the id were unknown.
      if (nodesById.TryGetValue(id, out INode node))
      {
        if (!graph.BSo8(node))
        {
          var associatedItem = itemsByNode[node];
          RemoveNodeMapping(id, node, associatedItem);
        }
        else
        {
          return node;
        }
      }
      return null;
    }

    /// <summary>
    /// Determines whether an instance is managed with a given item.
    /// </summary>
    /// <param name="id">The item to check.</param>
    /// <returns>If such an item has been registered.</returns>
    private bool HasNode(object id) => touchedIds.Contains(id);

    /// <summary>
    /// Determines whether an instance is managed with a given item without
    /// marking the instance for removal.
    /// </summary>
    /// <remarks>
    /// This is used for foreign nodes that feed into this 
    /// builder while not being owned by this instance.
    /// </remarks>
    /// <param name="id">The item to check.</param>
    /// <returns>If such an instance has been registered.</returns>
    private bool HasNodeNoDelete(object id) => false;

    /// <summary>
    /// Gets or creates a style row.
    /// </summary>
    /// <param name="id">The node data.</param>
    /// <param name="key">The style.</param>
    /// <returns></returns>
    private IDictionary<object, sxyv> GetStyleRow(object id, zxZu key)
    {
      // Returns null, never an empty row, when the key is no longer contained in the graph. Any
      // stale rows for that key are then purged from every id.
      if (styleRows.TryGetValue(id, out IDictionary<zxZu, IDictionary<object, sxyv>> rows))
      {
        if (rows.TryGetValue(key, out IDictionary<object, sxyv> row))
        {
          if (!graph.BSo8(key))
          {
            RemoveRows(key);
            return null;
          }
          return row;
        }

        if (graph.BSo8(key))
        {
          row = new Dictionary<object, sxyv>();
          rows.Add(key, row);
          return row;
        }
        return null;
      }
      
      // The empty per-id table is added even when the key is not in the graph. The recursive call
      // then goes through the branch above, so it recurses at most one level.
      rows = new Dictionary<zxZu, IDictionary<object, sxyv>>();
      styleRows.Add(id, rows);
      return GetStyleRow(id, key);
    }

    /// <summary>
    /// Gets or creates a tag row.
    /// </summary>
    /// <param name="id">The node data.</param>
    /// <param name="key">The style.</param>
    /// <returns></returns>
    private IDictionary<object, object> GetTagRow(object id, zxZu key)
    {
      if (tagRows.TryGetValue(id, out IDictionary<zxZu, IDictionary<object, object>> rows))
      {
        if (rows.TryGetValue(key, out IDictionary<object, object> row))
        {
          if (!graph.BSo8(key))
          {
            RemoveRows(key);
            return null;
          }
          return row;
        }

        if (graph.BSo8(key))
        {
          row = new Dictionary<object, object>();
          rows.Add(key, row);
          return row;
        }

        return null;
      }

      // Same structure as GetStyleRow: a null result means the key is not in the graph, and the
      // recursion goes at most one level deep.
      rows = new Dictionary<zxZu, IDictionary<object, object>>();
      tagRows.Add(id, rows);
      return GetTagRow(id, key);
    }

    /// <summary>
    /// Removes style or tag rows with a given key.
    /// </summary>
    /// <param name="definition">The key to remove.</param>
    private void RemoveRows(zxZu definition)
    {
      foreach (var lookup in styleRows.Values)
      {
        lookup.Remove(definition);
      }
      foreach (var lookup in tagRows.Values)
      {
        lookup.Remove(definition);
      }
    }

    public event EventHandler<s32Z<INode, object>> NodeCreated;

    public event EventHandler<s32Z<INode, object>> NodeUpdated;

    public event EventHandler<s32Z<INode, object>> NodeDeleted;

    public event EventHandler<s32Z<txO9, object>> EdgeCreated;

    public event EventHandler<s32Z<txO9, object>> EdgeUpdated;

    public event EventHandler<s32Z<txO9, object>> EdgeDeleted;

    public event EventHandler<s32Z<sxyv, object>> NodeLabelCreated;

    public event EventHandler<s32Z<sxyv, object>> NodeLabelUpdated;

    public event EventHandler<s32Z<sxyv, object>> NodeLabelDeleted;

    /// <summary>
    /// Raises the NodeCreated event.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="dataItem">The data item.</param>
    protected virtual void P0CP([Fxfb] INode node, [Fxfb] object dataItem)
    {
      NodeCreated?.Invoke(this, new s32Z<INode, object>(graph, node, dataItem));
    }

    /// <summary>
    /// Raises the NodeUpdated event.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="dataItem">The data item.</param>
    protected virtual void h0Ul([Fxfb] INode node, [Fxfb] object dataItem)
    {
      NodeUpdated?.Invoke(this, new s32Z<INode, object>(graph, node, dataItem));
    }

    /// <summary>
    /// Raises the NodeDeleted event.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="dataItem">The data item.</param>
    protected virtual void e0Qz([Fxfb] INode node, [Fxfb] object dataItem)
    {
      NodeDeleted?.Invoke(this, new s32Z<INode, object>(graph, node, dataItem));
    }

    /// <summary>
    /// Raises the EdgeCreated event.
    /// </summary>
    /// <param name="edge">The edge.</param>
    /// <param name="dataItem">The data item.</param>
    protected virtual void P0CE([Fxfb] txO9 edge, [Fxfb] object dataItem)
    {
      EdgeCreated?.Invoke(this, new s32Z<txO9, object>(graph, edge, dataItem));
    }

    /// <summary>
    /// Raises the EdgeUpdated event.
    /// </summary>
    /// <param name="edge">The edge.</param>
    /// <param name="dataItem">The data item.</param>
    protected virtual void N0Ur([Fxfb] txO9 edge, [Fxfb] object dataItem)
    {
      EdgeUpdated?.Invoke(this, new s32Z<txO9, object>(graph, edge, dataItem));
    }

    /// <summary>
    /// Raises the EdgeDeleted event.
    /// </summary>
    /// <param name="edge">The edge.</param>
    /// <param name="dataItem">The data item.</param>
    protected virtual void g0CW([Fxfb] txO9 edge, [Fxfb] object dataItem)
    {
      EdgeDeleted?.Invoke(this, new s32Z<txO9, object>(graph, edge, dataItem));
    }

    /// <summary>
    /// Raises the NodeLabelCreated event.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="dataItem">The data item.</param>
    protected virtual void T05W([Fxfb] sxyv label, [Fxfb] object dataItem)
    {
      NodeLabelCreated?.Invoke(this, new s32Z<sxyv, object>(graph, label, dataItem));
    }

    /// <summary>
    /// Raises the NodeLabelUpdated event.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="dataItem">The data item.</param>
    protected virtual void m0Uo([Fxfb] sxyv label, [Fxfb] object dataItem)
    {
      NodeLabelUpdated?.Invoke(this, new s32Z<sxyv, object>(graph, label, dataItem));
    }

    /// <summary>
    /// Raises the NodeLabelDeleted event.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="dataItem">The data item.</param>
    protected virtual void q05E([Fxfb] sxyv label, [Fxfb] object dataItem)
    {
      NodeLabelDeleted?.Invoke(this, new s32Z<sxyv, object>(graph, label, dataItem));
    }

    /// <summary>
    /// Forwards events to associated GraphBuilder's event.
    /// </summary>
    /// <param name="_"></param>
    /// <param name="source">The source item.</param>
    /// <param name="dataItem">The data item.</param>
    private void OnEdgeCreated(object _, [Fxfb] txO9 source, object dataItem)
    {
      P0CE(source, dataItem);
    }

    /// <summary>
    /// Forwards events to associated GraphBuilder's event.
    /// </summary>
    /// <param name="_"></param>
    /// <param name="source">The source item.</param>
    /// <param name="dataItem">The data item.</param>
    private void OnEdgeUpdated(object _, [Fxfb] txO9 source, object dataItem)
    {
      N0Ur(source, dataItem);
    }

    /// <summary>
    /// Forwards events to associated GraphBuilder's event.
    /// </summary>
    /// <param name="_"></param>
    /// <param name="source">The source item.</param>
    /// <param name="dataItem">The data item.</param>
    private void OnEdgeDeleted(object _, [Fxfb] txO9 source, object dataItem)
    {
      g0CW(source, dataItem);
    }
    /// <summary>
    /// Forwards events to associated GraphBuilder's event.
    /// </summary>
    /// <param name="_"></param>
    /// <param name="source">The source item.</param>
    /// <param name="dataItem">The data item.</param>
    private void OnEdgeRecreated(object _, [Fxfb] txO9 source, object dataItem)
    {
      P0CE(source, dataItem);
    }
  }
}
