using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A clone/deep-copy helper class that makes best possible effort to copy all model items 
  /// between a source and a target graph.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Subclasses may override the more specific copy methods to customize the copying chain
  /// or override the getters to customize the source and target of the copying operation.
  /// </para>
  /// </remarks>
  public class GraphCopier
  {
    private object defaultCopy;
    private bool hasDefaultCopy;

    /// <summary>
    /// Gets or sets which kinds of items are cloned instead of being copied by reference.
    /// </summary>
    public GraphCopier.CloneTypes Clone
    {
      get
      {
        return cloneTypes;
      }
      set
      {
        cloneTypes = value;
      }
    }

    /// <summary>
    /// Resolves one style, parameter or tag kind. With referential identity on for the kind, an
    /// instance referenced many times is resolved once and every user gets that same result. The
    /// cache is checked before cloning, so a cached instance is never cloned twice.
    /// </summary>
    private T CopyValue<T>(GraphCopier.CloneTypes type, T original) where T : class, System.ICloneable
    {
      T result;
      // Both masks are tested with "(mask & type) == type", so the flag for this kind must be set
      // in the mask.
      bool useReferentialIdentity = (referentialIdentityTypes & type) == type;
      if (useReferentialIdentity && this.TryGetCopy<T>(original, out result))
      {
        return result;
      }
      // Without the clone flag the original instance is shared between source and target.
      if ((cloneTypes & type) != type)
      {
        result = original;
      }
      else
      {
        result = (T) original.Clone();
      }
      // The result is cached even when it is the original. That keeps later look-ups for the same
      // instance consistent within one Copy run.
      if (useReferentialIdentity)
      {
        this.StoreCopy<T>(original, result);
      }
      return result;
    }

    /// <summary>
    /// When overwritten in a subclass, determines the style instance used in the copied edge.
    /// </summary>
    /// <param name="graph">The source graph.</param>
    /// <param name="edge">The source edge.</param>
    public virtual zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle CopyEdgeStyle(IGraph graph, IEdge edge)
    {
      return this.CopyValue<zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle>(GraphCopier.CloneTypes.EdgeStyle, edge.Style);
    }

    /// <summary>
    /// When overwritten in a subclass, determines the style instance used in the copied port.
    /// </summary>
    /// <param name="graph">The source graph.</param>
    /// <param name="port">The source port.</param>
    public virtual zaldaNia.jalsaTro.UI.Drawing.IPortStyle CopyPortStyle(IGraph graph, IPort port)
    {
      return this.CopyValue<zaldaNia.jalsaTro.UI.Drawing.IPortStyle>(GraphCopier.CloneTypes.PortStyle, port.Style);
    }

    /// <summary>
    /// When overwritten in a subclass, determines the style instance used in the copied node.
    /// </summary>
    /// <param name="graph">The source graph.</param>
    /// <param name="node">The source node.</param>
    public virtual zaldaNia.jalsaTro.UI.Drawing.INodeStyle CopyNodeStyle(IGraph graph, INode node)
    {
      return this.CopyValue<zaldaNia.jalsaTro.UI.Drawing.INodeStyle>(GraphCopier.CloneTypes.NodeStyle, node.Style);
    }

    /// <summary>
    /// When overwritten in a subclass, determines the style instance used in the copied label.
    /// </summary>
    /// <param name="graph">The source graph.</param>
    /// <param name="label">The source label.</param>
    public virtual zaldaNia.jalsaTro.UI.Drawing.ILabelStyle CopyLabelStyle(IGraph graph, ILabel label)
    {
      return this.CopyValue<zaldaNia.jalsaTro.UI.Drawing.ILabelStyle>(GraphCopier.CloneTypes.LabelStyle, label.Style);
    }

    /// <summary>
    /// When overwritten in a subclass, determines the label model parameter used in the copied label.
    /// </summary>
    /// <param name="graph">The source graph.</param>
    /// <param name="label">The source label.</param>
    public virtual ILabelModelParameter CopyLabelModelParameter(IGraph graph, ILabel label)
    {
      return this.CopyValue<ILabelModelParameter>(GraphCopier.CloneTypes.LabelModelParameter, label.LabelModelParameter);
    }

    /// <summary>
    /// When overwritten in a subclass, determines the location parameter used in the copied port.
    /// </summary>
    public virtual IPortLocationModelParameter CopyPortLocationModelParameter(IGraph graph, IPort port)
    {
      return this.CopyValue<IPortLocationModelParameter>(GraphCopier.CloneTypes.PortLocationModelParameter, port.LocationModelParameter);
    }

    /// <summary>
    /// Gets or sets for which kinds of items the copies are cached, so that an instance
    /// that is referenced multiple times is copied only once.
    /// </summary>
    public GraphCopier.CloneTypes ReferentialIdentityTypes
    {
      get
      {
        return referentialIdentityTypes;
      }
      set
      {
        referentialIdentityTypes = value;
      }
    }

    /// <summary>
    /// Tries to get a copy for the given source instance from the cache.
    /// </summary>
    /// <remarks>
    /// If the source instance is <see langword="null" />, the <see cref="defaultCopy"/> is returned
    /// if one has been registered.
    /// </remarks>
    protected virtual bool TryGetCopy<T>([zaldaNia.Support.Annotations.CanBeNull] T original, [zaldaNia.Support.Annotations.CanBeNull] out T copy) where T : class
    {
      // A cached null copy counts as found, so null is returned with true.
      if (original != null)
      {
        object cachedCopy;
        if (copies.TryGetValue(original, out cachedCopy))
        {
          copy = cachedCopy as T;
          return true;
        }
      }
      else
      {
        // Null originals share a single cache slot. hasDefaultCopy tells "cached null result"
        // apart from "nothing cached".
        copy = defaultCopy as T;
        return this.hasDefaultCopy;
      }
      copy = default(T);
      return false;
    }

    /// <summary>
    /// Registers a source and its copy. 
    /// </summary>
    /// <remarks>
    /// If the source instance is <see langword="null" />, the <see cref="defaultCopy"/> is used for caching the copy.
    /// </remarks>
    protected virtual void StoreCopy<T>([zaldaNia.Support.Annotations.CanBeNull] T original, [zaldaNia.Support.Annotations.CanBeNull] T copy) where T : class
    {
      // Null never becomes a dictionary key. Its copy goes into the default slot instead.
      if (original == null)
      {
        defaultCopy = copy;
        this.hasDefaultCopy = true;
      }
      else
      {
        copies[original] = copy;
      }
    }

    /// <summary>
    /// Gets or sets whether the grouping hierarchy should be copied, too.
    /// </summary>
    public bool CopyGrouping
    {
      get
      {
        return copyGrouping;
      }
      set
      {
        copyGrouping = value;
      }
    }

    /// <summary>
    /// Gets or sets whether the folding view states should be copied, too.
    /// </summary>
    public bool CopyViewStates
    {
      get
      {
        return this.copyViewStates;
      }
      set
      {
        this.copyViewStates = value;
      }
    }

    /// <summary>
    /// Copies the elements of the source graph that match the filter to the target graph.
    /// </summary>
    public virtual void Copy(IGraph sourceGraph, System.Predicate<zaldaNia.Canvas.Model.IModelItem> filter, IGraph targetGraph, ItemCopiedHandler elementCopiedDelegate)
    {
      IHierarchy<INode> targetHierarchy = LookupExtensions.Get<IHierarchy<INode>>(targetGraph);
      Copy(sourceGraph, filter, targetGraph, targetHierarchy != null ? targetHierarchy.Root : null, elementCopiedDelegate);
    }

    /// <summary>
    /// Copies the elements of the source graph that match the filter to the target graph,
    /// placing top-level nodes below the given target root.
    /// </summary>
    public virtual void Copy(IGraph sourceGraph, System.Predicate<zaldaNia.Canvas.Model.IModelItem> filter, IGraph targetGraph, INode targetRoot, ItemCopiedHandler elementCopiedDelegate)
    {
      // The cache is emptied at the start and end of every run. Otherwise a cached copy from an
      // earlier run, possibly owned by another graph, would be handed out again.
      ClearCopies();
      IRemovableMap<IPort, IPort> portMap = new DefaultKeyMap<IPort, IPort>();
      IRemovableMap<INode, INode> nodeMap = new DefaultKeyMap<INode, INode>();
      IEnumerable<INode> nodes = sourceGraph.Nodes;
      IHierarchy<INode> masterHierarchy = null;
      IGroupingSupport targetGrouping = null;
      if (CopyGrouping)
      {
        masterHierarchy = GetSourceHierarchy(sourceGraph);
        targetGrouping = GetTargetGroupedGraph(targetGraph);
      }
      FoldingManager masterViews = null;
      FoldingManager viewsCopy = null;
      if (CopyViewStates)
      {
        masterViews = GetSourceFoldingView(sourceGraph);
        viewsCopy = GetTargetFoldingView(targetGraph);
      }
      // View states are carried over only when both graphs have a FoldingManager. With only one of
      // them, folding is ignored completely.
      if (masterViews == null || viewsCopy == null)
      {
        masterViews = null;
        viewsCopy = null;
      }
      if (masterHierarchy == null || targetGrouping == null)
      {
        masterHierarchy = new FlatNodeHierarchy(sourceGraph.Nodes);
      }
      // Nodes are enumerated through the hierarchy only when the target supports grouping. In that
      // case the hierarchy order is expected to put a parent before its children, so the parent's
      // copy is already in nodeMap.
      if (targetGrouping != null)
      {
        nodes = HierarchyExtensions.Elements<INode>(masterHierarchy);
        // A target root that is not in the target hierarchy falls back to the hierarchy root, so
        // top-level copies always get a valid parent.
        if (targetGrouping.Hierarchy.Contains(targetRoot))
        {
          nodeMap[masterHierarchy.Root] = targetRoot;
        }
        else
        {
          nodeMap[masterHierarchy.Root] = targetGrouping.Hierarchy.Root;
        }
      }

      // The default expansion predicate is swapped out while nodes are copied, so that each new
      // group node starts with the expansion state of its source group. The finally block below
      // restores it even if a copy callback throws.
      System.Predicate<INode> oldExpandedPredicate = null;
      ExpansionFilter expansionFilter = new ExpansionFilter();
      IRemovableMap<INode, bool> expansionStates = null;
      ITagRegistry tagRegistry = LookupExtensions.Get<ITagRegistry>(sourceGraph);
      if (tagRegistry != null)
      {
        expansionStates = tagRegistry.GetMapper<INode, bool>(PasteSupport.DefaultExpansionStateKey);
      }
      if (viewsCopy != null)
      {
        oldExpandedPredicate = viewsCopy.DefaultExpandedPredicate;
        // The predicate is swapped only when the source has a tag mapper for expansion states.
        // Otherwise the target keeps its own default.
        if (expansionStates != null)
        {
          viewsCopy.DefaultExpandedPredicate = new System.Predicate<INode>(expansionFilter.IsExpanded);
        }
      }
      try
      {
        foreach (INode masterNode in nodes)
        {
          if (!filter(masterNode))
          {
            continue;
          }
          INode copyNode;
          if (targetGrouping == null)
          {
            copyNode = CopyNode(sourceGraph, targetGraph, masterNode);
          }
          else
          {
            INode masterGroupParent = masterHierarchy.GetParent(masterNode);
            INode copyParent = nodeMap[masterGroupParent];
            // When the parent was filtered out or not copied, the walk climbs to the nearest
            // copied ancestor. If none exists, the node lands at the target root.
            if (masterGroupParent != masterHierarchy.Root)
            {
              // use the nearest copied ancestor if the parent itself has not been copied
              INode ancestor = masterGroupParent;
              while (copyParent == null && ancestor != masterHierarchy.Root)
              {
                ancestor = masterHierarchy.GetParent(ancestor);
                copyParent = nodeMap[ancestor];
              }
              // The resolved ancestor is stored under the uncopied parent, so its other children
              // skip the walk.
              nodeMap[masterGroupParent] = copyParent;
            }
            if (copyParent == null)
            {
              copyParent = targetGrouping.Hierarchy.Root;
            }
            if (masterHierarchy.IsLeaf(masterNode))
            {
              copyNode = CopyNode(sourceGraph, targetGrouping, masterNode, copyParent);
            }
            else
            {
              // The shared filter field is set right before CopyGroupNode, because the swapped
              // predicate reads it when the group node is created.
              if (expansionStates != null)
              {
                expansionFilter.expanded = expansionStates[masterNode];
              }
              copyNode = CopyGroupNode(sourceGraph, targetGrouping, masterNode, copyParent);
            }
          }
          // A null copy means the subclass declined this node. Its labels and ports are skipped,
          // and it stays out of nodeMap, so its children move up to an ancestor.
          if (copyNode == null)
          {
            continue;
          }
          foreach (ILabel label in masterNode.Labels)
          {
            if (filter(label))
            {
              var newLabel = AddLabel(sourceGraph, targetGraph, copyNode, label);
              if (newLabel != null)
              {
                elementCopiedDelegate(label, newLabel);
              }
            }
          }
          foreach (IPort port in masterNode.Ports)
          {
            if (filter(port))
            {
              var copiedPort = CopyPort(sourceGraph, targetGraph, copyNode, port);
              if (copiedPort != null)
              {
                // Node ports must be in portMap before the edge pass, because edges find their end
                // ports only through this map.
                portMap[port] = copiedPort;
                elementCopiedDelegate(port, copiedPort);
              }
            }
          }
          // The node is added to nodeMap only after its labels and ports are copied. Folded edge
          // states below look up their end nodes here.
          nodeMap[masterNode] = copyNode;
          if (masterViews != null)
          {
            // Only the expanded view of the source node is checked. Its folded appearance is then
            // carried over to the copy's key with the same expanded flag.
            NodeKey expandedState = new NodeKey(masterNode, true);
            if (masterViews.IsNodeFolded(expandedState))
            {
              INode foldedMasterNode = masterViews.GetMasterNode(expandedState);
              CopyFoldedNodeState(viewsCopy, new NodeKey(copyNode, expandedState.Collapsed), foldedMasterNode);
            }
          }
          // The node callback fires after its labels and ports have been reported.
          elementCopiedDelegate(masterNode, copyNode);
        }
      }
      finally
      {
        if (viewsCopy != null)
        {
          viewsCopy.DefaultExpandedPredicate = oldExpandedPredicate;
        }
      }

      // Filtered-out edges are removed first, so the fixed-point loop below never waits on them.
      var sourceEdges = new LinkedList<IEdge>((IEnumerable<IEdge>) sourceGraph.Edges);

      var edge = sourceEdges.First;
      while (edge != null)
      {
        var node = edge;
        edge = edge.Next;
        if (!filter(node.Value))
        {
          sourceEdges.Remove(node);
        }
      }

      // copy now all edges; edges may connect to ports of other edges, so repeat while edges get copied
      bool edgesCopied = true;
      // An edge can end at a port owned by another edge, and that port exists only once the owning
      // edge is copied. Passes repeat until all edges are copied or a pass copies nothing. Edges
      // whose ports never get copied are dropped without notice. Example: if edge B ends at a port
      // of edge A and B is listed first, pass 1 copies A and pass 2 copies B.
      while (sourceEdges.Count > 0 && edgesCopied)
      {
        edgesCopied = false;
        edge = sourceEdges.First;
        while (edge != null)
        {
          var node = edge;
          var masterEdge = edge.Value;
          edge = edge.Next;

          IPort sourcePort = masterEdge.SourcePort;
          IPort copySource = portMap[sourcePort];

          IPort targetPort = masterEdge.TargetPort;
          IPort copyTarget = portMap[targetPort];

          // At least one end port has no copy yet, possibly because it is on an edge still
          // waiting. The edge stays in the list for a later pass.
          if (copySource == null || copyTarget == null)
          {
            continue;
          }
          var copyEdge = CopyEdge(sourceGraph, targetGraph, masterEdge, copySource, copyTarget);

          // A declined edge also stays in the list. It is retried in every later pass while other
          // edges are still being copied.
          if (copyEdge == null)
          {
            continue;
          }

          // copy edge labels
          foreach (ILabel label in masterEdge.Labels)
          {
            if (filter(label))
            {
              var newLabel = AddLabel(sourceGraph, targetGraph, copyEdge, label);
              if (newLabel != null)
              {
                elementCopiedDelegate(label, newLabel);
              }
            }
          }

          // copy edge bends
          int bendIndex = 0;
          // The index counts only accepted bends, so bends that are filtered out or declined leave
          // no gaps. Example: with bends 0, 1 and 2 and bend 1 filtered out, bend 2 is added at
          // index 1. A declined bend still uses up an index.
          foreach (IBend bend in masterEdge.Bends)
          {
            if (filter(bend))
            {
              var copyBend = CopyBend(sourceGraph, targetGraph, copyEdge, bend, bendIndex++);
              if (copyBend != null)
              {
                elementCopiedDelegate(bend, copyBend);
              }
            }
          }

          // copy edge ports
          foreach (IPort port in masterEdge.Ports)
          {
            if (filter(port))
            {
              var copiedPort = CopyPort(sourceGraph, targetGraph, copyEdge, port);
              if (copiedPort != null)
              {
                // Ports on a copied edge go into portMap, so edges in later passes can attach to
                // them.
                portMap[port] = copiedPort;
                elementCopiedDelegate(port, copiedPort);
              }
            }
          }

          // The node is removed only on success, which marks this pass as having made progress.
          sourceEdges.Remove(node);
          if (masterViews != null)
          {
            IEnumerable<KeyValuePair<MasterEdgeState, IEdge>> edgeStates = ServiceRegistry.GetInstance().GetFoldingSupport().GetFoldedEdgeStates(masterViews, masterEdge);
            foreach (KeyValuePair<MasterEdgeState, IEdge> pair in edgeStates)
            {
              MasterEdgeState state = pair.Key;
              // A folded edge state is copied only when both of its current end nodes were copied.
              INode copySourceNode = nodeMap[state.CurrentMasterSource];
              INode copyTargetNode = nodeMap[state.CurrentMasterTarget];
              if (copySourceNode != null && copyTargetNode != null)
              {
                MasterEdgeState copyState = new MasterEdgeState(copyEdge, copySourceNode, state.SourceIsCollapsed, copyTargetNode, state.TargetIsCollapsed);
                CopyFoldedEdgeState(viewsCopy, copyState, pair.Value);
              }
            }
          }
          elementCopiedDelegate(masterEdge, copyEdge);
          edgesCopied = true;
        }
      }
      // The cache is cleared again so the copier holds no references to the graphs after the run.
      ClearCopies();
    }

    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual FoldingManager GetTargetFoldingView([zaldaNia.Support.Annotations.NotNull] IGraph targetGraph)
    {
      // get view states from context lookup
      return LookupExtensions.Get<FoldingManager>(targetGraph);
    }

    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual FoldingManager GetSourceFoldingView([zaldaNia.Support.Annotations.NotNull] IGraph sourceGraph)
    {
      // get view states from context lookup
      return LookupExtensions.Get<FoldingManager>(sourceGraph);
    }

    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual IGroupingSupport GetTargetGroupedGraph([zaldaNia.Support.Annotations.NotNull] IGraph targetGraph)
    {
      // get grouping info from context lookup
      return targetGraph.Lookup(typeof (IGroupingSupport)) as IGroupingSupport;
    }

    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual IHierarchy<INode> GetSourceHierarchy([zaldaNia.Support.Annotations.NotNull] IGraph sourceGraph)
    {
      // get grouping info from context lookup
      return sourceGraph.Lookup(typeof (IHierarchy<INode>)) as IHierarchy<INode>;
    }

    /// <summary>
    /// Clears the default copy and the cache of copies. 
    /// </summary>
    /// <remarks>
    /// Called before and after a copy operation.
    /// </remarks>
    protected virtual void ClearCopies()
    {
      // The flag must be reset together with the value, or a stale null copy would still count as
      // found.
      defaultCopy = null;
      this.hasDefaultCopy = false;
      copies.Clear();
    }

    /// <summary>
    /// Called when a bend should be copied to a new graph.
    /// </summary>
    /// <param name="sourceGraph">The graph that contains the source bend.</param>
    /// <param name="targetGraph">The graph that will contain the new bend.</param>
    /// <param name="targetEdge">The new parent edge.</param>
    /// <param name="sourceBend">The bend to be copied.</param>
    /// <param name="index">The index of the new bend.</param>
    /// <returns>
    /// The new bend, or <see langword="null" /> if no copy should be made
    /// </returns>
    /// <seealso cref="Copy"/>
    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual IBend CopyBend([zaldaNia.Support.Annotations.NotNull] IGraph sourceGraph, [zaldaNia.Support.Annotations.NotNull] IGraph targetGraph, [zaldaNia.Support.Annotations.NotNull] IEdge targetEdge, [zaldaNia.Support.Annotations.NotNull] IBend sourceBend, int index)
    {
      // The bend is inserted at the given index rather than appended, so its order along the edge
      // matches the source.
      var newBend = targetGraph.AddBend(targetEdge, index, PointExtensions.ToPointD(sourceBend.Location));
      // The tag is replaced only when the new bend does not already carry the same reference.
      if (newBend.Tag != sourceBend.Tag)
      {
        newBend.Tag = CopyTag(sourceBend, sourceBend.Tag);
      }
      return newBend;
    }

    /// <summary>
    /// Called when an edge should be copied to a new graph.
    /// </summary>
    /// <param name="sourceGraph">The graph that contains the source edge.</param>
    /// <param name="targetGraph">The graph that will contain the new edge.</param>
    /// <param name="sourceEdge">The edge to be copied.</param>
    /// <param name="targetSourcePort">The source port to use for building the new edge.</param>
    /// <param name="targetTargetPort">The target port to use for building the new edge.</param>
    /// <returns>
    /// The new edge, or <see langword="null" /> if no copy should be made
    /// </returns>
    /// <seealso cref="Copy"/>
    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual IEdge CopyEdge([zaldaNia.Support.Annotations.NotNull] IGraph sourceGraph, [zaldaNia.Support.Annotations.NotNull] IGraph targetGraph, [zaldaNia.Support.Annotations.NotNull] IEdge sourceEdge, [zaldaNia.Support.Annotations.NotNull] IPort targetSourcePort, [zaldaNia.Support.Annotations.NotNull] IPort targetTargetPort)
    {
      return targetGraph.CreateEdge(targetSourcePort, targetTargetPort, CopyEdgeStyle(sourceGraph, sourceEdge), CopyEdgeTag(sourceEdge, sourceEdge.Tag));
    }

    /// <summary>
    /// Called when a port should be copied to a new graph.
    /// </summary>
    /// <param name="sourceGraph">The graph that contains the source port.</param>
    /// <param name="targetGraph">The graph that will contain the new port.</param>
    /// <param name="targetPortOwner">The owner of the new port.</param>
    /// <param name="sourcePort">The port to copy.</param>
    /// <returns>
    /// The new port, or <see langword="null" /> if no copy should be made
    /// </returns>
    /// <seealso cref="Copy"/>
    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual IPort CopyPort([zaldaNia.Support.Annotations.NotNull] IGraph sourceGraph, [zaldaNia.Support.Annotations.NotNull] IGraph targetGraph, [zaldaNia.Support.Annotations.NotNull] IPortOwner targetPortOwner, [zaldaNia.Support.Annotations.NotNull] IPort sourcePort)
    {
      return targetGraph.AddPort(targetPortOwner, CopyPortLocationModelParameter(sourceGraph, sourcePort), CopyPortStyle(sourceGraph, sourcePort), CopyPortTag(sourcePort, sourcePort.Tag));
    }

    /// <summary>
    /// Called when a label should be copied to a new graph.
    /// </summary>
    /// <param name="sourceGraph">The graph that contains the source label.</param>
    /// <param name="targetGraph">The graph that will contain the new label.</param>
    /// <param name="targetItem">The new owner of the label.</param>
    /// <param name="sourceLabel">The label to be copied.</param>
    /// <returns>
    /// The new label, or <see langword="null" /> if no copy should be made
    /// </returns>
    /// <seealso cref="Copy"/>
    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual ILabel AddLabel([zaldaNia.Support.Annotations.NotNull] IGraph sourceGraph, [zaldaNia.Support.Annotations.NotNull] IGraph targetGraph, [zaldaNia.Support.Annotations.NotNull] ILabelOwner targetItem, [zaldaNia.Support.Annotations.NotNull] ILabel sourceLabel)
    {
      return targetGraph.AddLabel(targetItem, CopyLabelModelParameter(sourceGraph, sourceLabel), CopyLabelStyle(sourceGraph, sourceLabel), sourceLabel.Text, sourceLabel.PreferredSize, CopyLabelTag(sourceLabel, sourceLabel.Tag));
    }

    /// <summary>
    /// Called when a node should be copied to a new graph (top-level node).
    /// </summary>
    /// <param name="sourceGraph">The graph that contains the source node.</param>
    /// <param name="targetGraph">The graph that will contain the new node.</param>
    /// <param name="sourceNode">The node to be copied.</param>
    /// <returns>
    /// The new node, or <see langword="null" /> if no copy should be made
    /// </returns>
    /// <seealso cref="Copy"/>
    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual INode CopyNode([zaldaNia.Support.Annotations.NotNull] IGraph sourceGraph, [zaldaNia.Support.Annotations.NotNull] IGraph targetGraph, [zaldaNia.Support.Annotations.NotNull] INode sourceNode)
    {
      return targetGraph.CreateNode(RectangleExtensions.ToRectD(sourceNode.Layout), CopyNodeStyle(sourceGraph, sourceNode), CopyNodeTag(sourceNode, sourceNode.Tag));
    }

    /// <summary>
    /// Called when a group node should be copied to a new graph.
    /// </summary>
    /// <param name="sourceGraph">The graph that contains the source group node.</param>
    /// <param name="targetGraph">The graph that will contain the new group node.</param>
    /// <param name="sourceGroupNode">The group node to be copied.</param>
    /// <param name="targetParent">The node in the target graph that should be used as parent.</param>
    /// <returns>
    /// The new group node, or <see langword="null" /> if no copy should be made
    /// </returns>
    /// <seealso cref="Copy"/>
    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual INode CopyGroupNode([zaldaNia.Support.Annotations.NotNull] IGraph sourceGraph, [zaldaNia.Support.Annotations.NotNull] IGroupingSupport targetGraph, [zaldaNia.Support.Annotations.NotNull] INode sourceGroupNode, INode targetParent)
    {
      return targetGraph.CreateGroupNode(targetParent, RectangleExtensions.ToRectD(sourceGroupNode.Layout), CopyNodeStyle(sourceGraph, sourceGroupNode), CopyNodeTag(sourceGroupNode, sourceGroupNode.Tag));
    }

    /// <summary>
    /// Called when a child node should be copied to a new graph.
    /// </summary>
    /// <param name="sourceGraph">The graph that contains the source child node.</param>
    /// <param name="targetGroupedGraph">The graph that will contain the new child node.</param>
    /// <param name="sourceNode">The child node to be copied.</param>
    /// <param name="targetParent">The node in the target graph that should be used as parent.</param>
    /// <returns>
    /// The new child node, or <see langword="null" /> if no copy should be made
    /// </returns>
    /// <seealso cref="Copy"/>
    [zaldaNia.Support.Annotations.CanBeNull]
    protected virtual INode CopyNode([zaldaNia.Support.Annotations.NotNull] IGraph sourceGraph, [zaldaNia.Support.Annotations.NotNull] IGroupingSupport targetGroupedGraph, [zaldaNia.Support.Annotations.NotNull] INode sourceNode, INode targetParent)
    {
      return targetGroupedGraph.CreateNode(targetParent, RectangleExtensions.ToRectD(sourceNode.Layout), CopyNodeStyle(sourceGraph, sourceNode), CopyNodeTag(sourceNode, sourceNode.Tag));
    }

    // Called by AddLabel, to copy the label's tag.
    protected virtual object CopyLabelTag(ILabel oldLabel, object tag)
    {
      return CopyTag(oldLabel, tag);
    }

    // Called by CopyEdge, to copy the edge's tag.
    protected virtual object CopyEdgeTag(IEdge oldEdge, object tag)
    {
      return CopyTag(oldEdge, tag);
    }

    // Called by CopyPort, to copy the port's tag.
    protected virtual object CopyPortTag(IPort oldPort, object tag)
    {
      return CopyTag(oldPort, tag);
    }

    // Called by CopyGroupNode/CopyNode, to copy the node's tag.
    protected virtual object CopyNodeTag(INode oldNode, object tag)
    {
      return CopyTag(oldNode, tag);
    }

    /// <summary>
    /// Tags follow the same cache rules as styles. One difference is that only tags implementing
    /// ICloneable are ever cloned; any other tag is shared by reference even when cloning is on.
    /// Cloning tags is off by default.
    /// </summary>
    protected virtual object CopyTag(zaldaNia.Canvas.Model.IModelItem oldOwner, object tag)
    {
      object result = null;
      bool useReferentialIdentity = (referentialIdentityTypes & CloneTypes.Tags) == CloneTypes.Tags;
      if (useReferentialIdentity && this.TryGetCopy<object>(tag, out result))
      {
        return result;
      }
      if (tag is System.ICloneable && (cloneTypes & CloneTypes.Tags) == CloneTypes.Tags)
      {
        result = ((System.ICloneable) tag).Clone();
      }
      else
      {
        result = tag;
      }
      if (useReferentialIdentity)
      {
        this.StoreCopy<object>(tag, result);
      }
      return result;
    }

    /// <summary>
    /// Returns a copy for the given original instance either by returning the registered copy or by creating a new copy.
    /// </summary>
    /// <param name="original">The original instance.</param>
    /// <param name="copyDelegate">The delegate that generates a copy.</param>
    /// <remarks>
    /// This method uses <see cref="TryGetCopy{T}(T,out T)"/> to check whether a copy exists for the <paramref name="original"/> instance. If it does not,
    /// the given <paramref name="copyDelegate"/> is used to get a copy. This copy is registered for the <paramref name="original"/> instance via
    /// <see cref="StoreCopy{T}(T,T)"/> and then returned.
    /// </remarks>
    /// <returns>A copy for the given original instance.</returns>
    [zaldaNia.Support.Annotations.CanBeNull]
    protected T GetOrCopy<T>([zaldaNia.Support.Annotations.CanBeNull] T original, [zaldaNia.Support.Annotations.NotNull] ContextResolver<T, T> copyDelegate) where T : class
    {
      // Unlike CopyValue, this caches whatever the clone and identity masks say. A cached null
      // copy also counts as found.
      T copy;
      if (this.TryGetCopy<T>(original, out copy))
      {
        return copy;
      }
      copy = copyDelegate(original);
      this.StoreCopy<T>(original, copy);
      return copy;
    }

    /// <summary>
    /// Rebuilds the folded edge from scratch. Old labels and bends are cleared first, so running
    /// this again does not add duplicates. The edge tag and port tags are passed by reference,
    /// while label tags go through CopyLabelTag.
    /// </summary>
    private void CopyFoldedEdgeState(FoldingManager foldingManager, MasterEdgeState edgeState, IEdge sourceEdge)
    {
      IEdgeEditor copyAuxData = foldingManager.GetFoldedEdge(edgeState);
      copyAuxData.ClearLabels();
      copyAuxData.ClearBends();
      copyAuxData.SetStyle(CopyEdgeStyle(foldingManager.MasterGraph, sourceEdge));
      copyAuxData.SetTag(sourceEdge.Tag);
      copyAuxData.SetSourcePortTag(sourceEdge.SourcePort.Tag);
      copyAuxData.SetTargetPortTag(sourceEdge.TargetPort.Tag);
      copyAuxData.SetSourcePortStyle(CopyPortStyle(foldingManager.MasterGraph, sourceEdge.SourcePort));
      copyAuxData.SetSourceLocationParameter(CopyPortLocationModelParameter(foldingManager.MasterGraph, sourceEdge.SourcePort));
      copyAuxData.SetTargetPortStyle(CopyPortStyle(foldingManager.MasterGraph, sourceEdge.TargetPort));
      copyAuxData.SetTargetLocationParameter(CopyPortLocationModelParameter(foldingManager.MasterGraph, sourceEdge.TargetPort));
      // Bends are added in source order at the same indexes.
      for (int i = 0; i < sourceEdge.Bends.Count; ++i)
      {
        IBend bend = sourceEdge.Bends[i];
        copyAuxData.AddBend(i, PointExtensions.ToPointD(bend.Location));
      }
      foreach (ILabel label in sourceEdge.Labels)
      {
        SizeD labelSize = label.PreferredSize;
        copyAuxData.AddLabel(CopyLabelModelParameter(foldingManager.MasterGraph, label), CopyLabelStyle(foldingManager.MasterGraph, label), label.Text, labelSize, CopyLabelTag(label, label.Tag));
      }
    }

    /// <summary>
    /// Overwrites the folded view of the copied node with the bounds, style and labels of the
    /// source node.
    /// </summary>
    private void CopyFoldedNodeState(FoldingManager foldingManager, NodeKey nodeKey, INode sourceNode)
    {
      INode copyMasterNode = foldingManager.GetMasterNode(nodeKey);
      INodeFoldingCallback copyAuxData = foldingManager.GetFoldedNode(nodeKey);
      copyAuxData.ClearLabels();
      copyAuxData.SetStyle(CopyNodeStyle(foldingManager.MasterGraph, sourceNode));
      copyAuxData.SetBounds(RectangleExtensions.ToRectD(sourceNode.Layout));
      foreach (ILabel label in sourceNode.Labels)
      {
        SizeD labelSize = label.PreferredSize;
        copyAuxData.AddLabel(CopyLabelModelParameter(foldingManager.MasterGraph, label), CopyLabelStyle(foldingManager.MasterGraph, label), label.Text, labelSize, CopyLabelTag(label, label.Tag));
      }
      // Ports are matched by position and only up to the shorter list. Extra ports on either side
      // are left unchanged, which assumes the port order matches.
      IListEnumerable<IPort> copyChildPorts = copyMasterNode.Ports;
      for (int i = 0; i < System.Math.Min(sourceNode.Ports.Count, copyChildPorts.Count); ++i)
      {
        IPort port = sourceNode.Ports[i];
        copyAuxData.SetPortLocationParameter(copyChildPorts[i], CopyPortLocationModelParameter(foldingManager.MasterGraph, port));
        copyAuxData.SetPortStyle(copyChildPorts[i], CopyPortStyle(foldingManager.MasterGraph, port));
      }
    }

    private readonly Dictionary<object, object> copies = new Dictionary<object, object>(new ReferenceComparer());

    private GraphCopier.CloneTypes referentialIdentityTypes = GraphCopier.CloneTypes.All;
    private bool copyGrouping = true;
    private bool copyViewStates = true;
    /// <summary>
    /// By default everything except tags is cloned: 255 &amp; ~64 = 191.
    /// </summary>
    private CloneTypes cloneTypes = CloneTypes.All & ~CloneTypes.Tags;

    /// <summary>
    /// Compares by reference, so distinct but equal styles or tags still get copies of their own.
    /// "==" on object operands is reference equality. The hash may come from an overridden
    /// GetHashCode; that stays consistent, since the same reference always hashes alike.
    /// </summary>
    private sealed class ReferenceComparer : System.Collections.Generic.IEqualityComparer<object>
    {
      bool System.Collections.Generic.IEqualityComparer<object>.Equals(object x, object y)
      {
        return x == y;
      }

      public int GetHashCode(object obj)
      {
        return obj.GetHashCode();
      }
    }

    /// <summary>
    /// Specifies the kinds of items that are cloned or cached by the <see cref="GraphCopier"/>.
    /// </summary>
    [System.Flags]
    public enum CloneTypes
    {
      NodeStyle = 1,
      EdgeStyle = 2,
      PortStyle = 4,
      LabelStyle = 8,
      LabelModelParameter = 16,
      PortLocationModelParameter = 32,
      Tags = 64,
      /// <summary>
      /// All is 255, which also sets bit 128; no named member uses that bit.
      /// </summary>
      All = 255,
    }

    /// <summary>
    /// Returns one shared value for every node. The caller sets it before each group node is
    /// created.
    /// </summary>
    private class ExpansionFilter
    {
      internal bool expanded;
      public bool IsExpanded(INode node)
      {
        return expanded;
      }
    }

    /// <summary>
    /// Read-only, single-level view: a null root with every source node as a direct child. The
    /// changing members throw NotSupportedException.
    /// </summary>
    private sealed class FlatNodeHierarchy : IHierarchy<INode>
    {
      private readonly System.Collections.Generic.List<INode> nodes;
      private readonly INode[] emptyChildren = new INode[0];

      public FlatNodeHierarchy(IObservableCollection<INode> sourceNodes)
      {
        nodes = new System.Collections.Generic.List<INode>(sourceNodes);
        // The node list is kept in reverse source order.
        nodes.Reverse();
      }

      public INode Root
      {
        get
        {
          return null;
        }
      }

      public event ItemEventHandler<INode> ItemAdded;

      public event ItemEventHandler<INode> ItemRemoved;

      public event ItemEventHandler<INode> ItemMoved;

      public event ItemEventHandler<INode> ItemChanged;

      public void PublishItemChanged(INode item)
      {
        throw new System.NotSupportedException();
      }

      public bool Contains(INode item)
      {
        // The null root counts as contained, which matches Root returning null.
        return item == null || nodes.Contains(item);
      }

      public System.Collections.Generic.IEnumerable<INode> GetChildren(INode item)
      {
        if (item != null)
        {
          return emptyChildren;
        }
        return nodes;
      }

      public void AddChild(INode parent, INode child)
      {
        throw new System.NotSupportedException();
      }

      public void Remove(INode child)
      {
        throw new System.NotSupportedException();
      }

      public INode GetParent(INode child)
      {
        return null;
      }

      public int GetChildCount(INode parent)
      {
        return parent == null ? nodes.Count : 0;
      }

      public bool IsLeaf(INode item)
      {
        // Only the null root is a non-leaf, so every source node is copied as a plain node.
        return item != null;
      }

      public void SetLeaf(INode item, bool leaf)
      {
        throw new System.NotSupportedException();
      }

      public void SetParent(INode child, INode parent)
      {
        throw new System.NotSupportedException();
      }

      public object Lookup(System.Type type)
      {
        if (!type.IsInstanceOfType(this))
          return null;
        return this;
      }
    }
  }
}
