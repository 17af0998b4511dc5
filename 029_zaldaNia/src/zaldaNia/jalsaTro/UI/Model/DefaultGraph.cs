using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;

namespace zaldaNia.jalsaTro.UI.Model
{
  // <summary>
  // Default implementation of the graph model. It delegates the structure to an
  // IGraphModel instance, raises change events, supports undo and manages defaults.
  // </summary>
  public class DefaultGraph : IGraph
  {
    // Tag of nodes and ports that are created automatically to keep edges at edges alive.
    private static readonly object AutoCreatedTag;
    /// <summary>
    /// The structure owns all items. Every collection view built in the constructor wraps one of
    /// its collections, so changes made directly on it raise none of this class's events.
    /// </summary>
    private readonly IGraphModel graphStructure;
    private readonly zaldaNia.Canvas.Model.IObservableCollection<zaldaNia.Canvas.Model.IModelItem> collectionModel;
    private readonly DefaultGraph.CollectionView<INode, INode> nodes;
    private readonly DefaultGraph.CollectionView<IEdge, IEdge> edges;
    private readonly BendCollection bends;
    private readonly LabelCollection<INode> nodeLabels;
    private readonly LabelCollection<IEdge> edgeLabels;
    private readonly PortCollection<INode> nodePorts;
    private readonly PortCollection<IEdge> edgePorts;
    /// <summary>
    /// Port and label views are split by owner kind so that notifications can be routed to the
    /// right view from the owner's type.
    /// </summary>
    private readonly zaldaNia.Support.CombinedCollection<IPort> ports;
    private readonly zaldaNia.Canvas.Model.IObservableCollection<ILabel> labels;
    private zaldaNia.Support.ILookupSource lookupOverride;
    private ITagRegistry tags;
    private zaldaNia.Support.UndoEngine undoEngine;
    private zaldaNia.Support.IUndoManager undoManager;
    private readonly IUndoUnitFactory undoUnitFactory;
    // The change reports that the graph's events don't carry, with the old values (a folding manager follows them).
    private readonly GroupBoundsModel boundsReporter = new GroupBoundsModel();
    private readonly TagChangeReporter tagReporter = new TagChangeReporter();
    private readonly LabelTextChangeReporter labelTextReporter = new LabelTextChangeReporter();
    private readonly BendLocationChangeReporter bendLocationReporter = new BendLocationChangeReporter();
    private readonly LabelSizeChangeReporter labelSizeReporter = new LabelSizeChangeReporter();
    private readonly PortLocationChangeReporter portLocationReporter = new PortLocationChangeReporter();
    private bool usePortCandidateProviders;
    private INodeDefaults nodeDefaults;
    private IEdgeDefaults edgeDefaults;
    /// <summary>
    /// Created inline so both chain links can be added in the constructor. Links added later
    /// through AddLookup join this same chain.
    /// </summary>
    private readonly zaldaNia.Support.LookupChain lookupChain = new zaldaNia.Support.LookupChain();

    /// <summary>
    /// The marker only needs reference identity, so a plain object created once per process is
    /// enough.
    /// </summary>
    static DefaultGraph()
    {
      AutoCreatedTag = new object();
    }

    // <summary>
    // Creates a new DefaultGraph with all features activated but with an initially
    // empty graph structure.
    // </summary>
    public DefaultGraph() : this((IGraphModel)new DefaultGraphStructure())
    {
    }

    // <summary>
    // Creates a new DefaultGraph that uses the given graph structure.
    // </summary>
    public DefaultGraph(IGraphModel graphStructure)
    {
      // Checked before any view is built, because every view below reads from the structure's
      // collections.
      if (graphStructure == null)
      {
        throw new System.ArgumentNullException("graphStructure");
      }
      this.graphStructure = graphStructure;
      // Views are created over the live collections rather than copies, so Count and enumeration
      // always reflect the current structure.
      nodes = new DefaultGraph.CollectionView<INode, INode>(graphStructure.Nodes);
      edges = new DefaultGraph.CollectionView<IEdge, IEdge>(graphStructure.Edges);
      // Bends, edge labels and edge ports are all viewed through the edge collection, because each
      // of these items hangs off an edge.
      bends = new BendCollection(graphStructure.Edges);
      nodeLabels = new LabelCollection<INode>(graphStructure.Nodes);
      edgeLabels = new LabelCollection<IEdge>(graphStructure.Edges);
      nodePorts = new PortCollection<INode>(graphStructure.Nodes);
      edgePorts = new PortCollection<IEdge>(graphStructure.Edges);
      // The combined views nest pairwise. CollectionModel ends up covering nodes, edges, ports,
      // labels and bends in that grouping.
      labels = new zaldaNia.Support.CombinedCollection<ILabel, ILabel, ILabel>(nodeLabels, edgeLabels);
      ports = new zaldaNia.Support.CombinedCollection<IPort>(nodePorts, edgePorts);
      zaldaNia.Canvas.Model.IObservableCollection<zaldaNia.Canvas.Model.IModelItem> nodesAndEdges = new zaldaNia.Support.CombinedCollection<zaldaNia.Canvas.Model.IModelItem, INode, IEdge>(nodes, edges);
      zaldaNia.Canvas.Model.IObservableCollection<zaldaNia.Canvas.Model.IModelItem> withPorts = new zaldaNia.Support.CombinedCollection<zaldaNia.Canvas.Model.IModelItem, zaldaNia.Canvas.Model.IModelItem, IPort>(nodesAndEdges, ports);
      zaldaNia.Canvas.Model.IObservableCollection<zaldaNia.Canvas.Model.IModelItem> labelsAndBends = new zaldaNia.Support.CombinedCollection<zaldaNia.Canvas.Model.IModelItem, ILabel, IBend>(labels, bends);
      collectionModel = new zaldaNia.Support.CombinedCollection<zaldaNia.Canvas.Model.IModelItem, zaldaNia.Canvas.Model.IModelItem, zaldaNia.Canvas.Model.IModelItem>(withPorts, labelsAndBends);
      // This factory is the fallback used when no IUndoUnitFactory is found through Lookup.
      undoUnitFactory = new DefaultGraph.DefaultUndoUnitFactory(this);
      // Link order matters. The graph's own answers from InnerLookup come first, and the registry
      // link wraps whatever the chain yields for ILookupRegistry.
      lookupChain.Add(new DefaultGraph.GraphLookupChainLink(this));
      lookupChain.Add(new DefaultGraph.LookupRegistryChainLink(this));
    }

    // <summary>
    // The registry for tag mappers of this graph.
    // </summary>
    public ITagRegistry Tags
    {
      get
      {
        // Created lazily, so an override of CreateTagRegistry is only invoked when the registry is
        // first needed.
        if (tags == null)
        {
          tags = CreateTagRegistry();
        }
        return tags;
      }
      set
      {
        // Null is rejected so the getter never has to recreate a registry that was deliberately
        // replaced.
        if (value == null)
          throw new System.ArgumentNullException();

        tags = value;
      }
    }

    // <summary>
    // Factory method for the tag registry.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual ITagRegistry CreateTagRegistry()
    {
      return new MapperRegistry();
    }

    // <summary>
    // Whether undo support is enabled for this graph.
    // </summary>
    [System.ComponentModel.DefaultValue(false)]
    public virtual bool UndoEngineEnabled
    {
      // Undo is considered enabled exactly when an engine exists. Engine and manager are always
      // set or cleared together.
      get { return undoEngine != null; }
      set
      {
        // Setting the current state again is a no-op, so an enabled engine and its recorded
        // history are never replaced by repeated assignment.
        if ((undoEngine != null) == value)
          return;

        if (!value)
        {
          // The engine is cleared before it is dropped, so no recorded unit outlives the disabled
          // state.
          undoEngine.Clear();
          undoEngine = null;
          undoManager = null;
        } else
        {
          // The engine must exist first, because CreateUndoManager passes the undoEngine field to
          // the manager.
          undoEngine = CreateUndoEngine();
          undoManager = CreateUndoManager();
        }
      }
    }

    // <summary>
    // Factory method for the undo manager that records changes into the undo engine.
    // </summary>
    protected virtual zaldaNia.Support.IUndoManager CreateUndoManager()
    {
      return new DefaultUndoManager(undoEngine, this);
    }

    // <summary>
    // Factory method for the undo engine.
    // </summary>
    protected virtual zaldaNia.Support.UndoEngine CreateUndoEngine()
    {
      return new DefaultGraph.GraphUndoEngine(this);
    }

    // <summary>
    // Adds a link to the lookup chain of this graph.
    // </summary>
    public virtual void AddLookup(zaldaNia.Support.IChainedLookup chainLink)
    {
      // Added links take part in every later Lookup of this graph, unless SetLookup has installed
      // an override.
      lookupChain.Add(chainLink);
    }

    // <summary>
    // Removes a link from the lookup chain of this graph.
    // </summary>
    public virtual void RemoveLookup(zaldaNia.Support.IChainedLookup chainLink)
    {
      lookupChain.Remove(chainLink);
    }

    // <summary>
    // The graph structure that is used to maintain the structure of the graph.
    // </summary>
    protected IGraphModel GraphStructure
    {
      get { return graphStructure; }
    }

    // <summary>
    // Whether grouping is enabled for this graph.
    // </summary>
    public bool GroupingSupported
    {
      // Grouping counts as supported exactly when the lookup yields an IGroupingSupport. No
      // separate flag is kept.
      get { return Lookup(typeof(IGroupingSupport)) is IGroupingSupport; }
      set
      {
        object groupNodeProvider = Lookup(typeof(IGroupingSupport));
        bool a = (groupNodeProvider is IGroupingSupport);
        // Nothing happens when the requested state already holds.
        if (a == value)
          return;

        if (value)
        {
          // An existing node hierarchy is preferred. When one is available, the hierarchy-based
          // installer is used instead of the plain one.
          IHierarchy<INode> provider = Lookup(typeof(IHierarchy<INode>)) as IHierarchy<INode>;
          if (provider != null)
          {
            ServiceRegistry.GetInstance().GetHierarchyGroupingInstaller().Invoke(this, provider);
            return;
          }
          ServiceRegistry.GetInstance().GetGroupingInstaller().Invoke(this);
        } else
        {
          // Uninstall is only attempted when the uninstaller accepts the current provider.
          // Otherwise turning grouping off silently leaves it in place.
          if (ServiceRegistry.GetInstance().GetGroupingUninstaller().CanUninstall(groupNodeProvider))
          {
            ServiceRegistry.GetInstance().GetGroupingUninstaller().Uninstall(groupNodeProvider);
          }
        }
      }
    }

    // <summary>
    //  Returns the default values for edges.
    // </summary>
    public IEdgeDefaults EdgeDefaults
    {
      get
      {
        // Defaults are created lazily on first access through the virtual factory. A subclass
        // override is therefore honored even if it depends on state set after construction.
        if (edgeDefaults == null)
        {
          edgeDefaults = CreateEdgeDefaults();
        }
        return edgeDefaults;
      }
      set
      {
        // Null is rejected, so EdgeDefaults never yields null once it has been read.
        if (value == null)
          throw new System.ArgumentNullException();

        edgeDefaults = value;
      }
    }

    // <summary>
    //  Returns the default values for nodes.
    // </summary>
    public INodeDefaults NodeDefaults
    {
      get
      {
        if (nodeDefaults == null)
        {
          nodeDefaults = CreateNodeDefaults();
        }
        return nodeDefaults;
      }
      set
      {
        // Null is rejected, so NodeDefaults never yields null once it has been read.
        if (value == null)
          throw new System.ArgumentNullException();

        nodeDefaults = value;
      }
    }

    // <summary>
    //  Factory method for the edge defaults.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual IEdgeDefaults CreateEdgeDefaults()
    {
      return new EdgeDefaults(CreateEdgeStyle(),
        CreateEdgeLabelDefaults(), CreateEdgePortDefaults());
    }

    // <summary>
    //  Factory method for the label defaults of edges.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual ILabelDefaults CreateEdgeLabelDefaults()
    {
      return new LabelDefaults(CreateEdgeLabelStyle(),
        CreateEdgeLabelModelParameter());
    }

    // <summary>
    //  Factory method for the label defaults of nodes.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual ILabelDefaults CreateNodeLabelDefaults()
    {
      return new LabelDefaults(CreateNodeLabelStyle(),
        CreateNodeLabelModelParameter());
    }

    // <summary>
    //  Factory method for the port defaults of edges.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual IPortDefaults CreateEdgePortDefaults()
    {
      // New ports get a style that draws nothing. Port visuals must therefore be set explicitly.
      return new PortDefaults(zaldaNia.jalsaTro.UI.Drawing.Common.VoidPortStyle.Instance,
        CreateEdgePortLocationModelParameter());
    }

    // <summary>
    //  Factory method for the default location parameter of ports at edges.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual IPortLocationModelParameter CreateEdgePortLocationModelParameter()
    {
      // Ports on edges are anchored to the first bend by default.
      return zaldaNia.jalsaTro.UI.PortLocationModels.BendAnchoredPortLocationModel.FirstBend;
    }

    // <summary>
    //  Factory method for the port defaults of nodes.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual IPortDefaults CreateNodePortDefaults()
    {
      return new PortDefaults(zaldaNia.jalsaTro.UI.Drawing.Common.VoidPortStyle.Instance,
        CreateNodePortLocationModelParameter());
    }

    // <summary>
    //  Factory method for the default location parameter of ports at nodes.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual IPortLocationModelParameter CreateNodePortLocationModelParameter()
    {
      // Ports on nodes sit at the node center by default.
      return zaldaNia.jalsaTro.UI.PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored;
    }

    // <summary>
    //  Factory method for the node defaults.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual INodeDefaults CreateNodeDefaults()
    {
      return new NodeDefaults(CreateNodeStyle(),
        CreateNodeLabelDefaults(), CreateNodePortDefaults());
    }

    // <summary>
    // Replaces the lookup of this graph by the given lookup source.
    // </summary>
    protected virtual void SetLookup(zaldaNia.Support.ILookupSource newLookup)
    {
      // Once set to a non-null value, this source answers every Lookup call and the lookup chain
      // is bypassed entirely. Setting null restores the chain.
      lookupOverride = newLookup;
    }

    // <summary>
    // Returns the lookup source that replaces the lookup of this graph, if any.
    // </summary>
    public virtual zaldaNia.Support.ILookupSource GetLookup()
    {
      return lookupOverride;
    }

    // <summary>
    //  Factory method for the default label style of node labels.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual zaldaNia.jalsaTro.UI.Drawing.ILabelStyle CreateNodeLabelStyle()
    {
      return ServiceRegistry.GetInstance().GetLabelStyleFactory().Invoke();
    }

    // <summary>
    //  Factory method for the default label style of edge labels.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual zaldaNia.jalsaTro.UI.Drawing.ILabelStyle CreateEdgeLabelStyle()
    {
      return ServiceRegistry.GetInstance().GetLabelStyleFactory().Invoke();
    }

    // <summary>
    //  Factory method for the default node style.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual zaldaNia.jalsaTro.UI.Drawing.INodeStyle CreateNodeStyle()
    {
      return ServiceRegistry.GetInstance().GetNodeStyleFactory().Invoke();
    }

    // <summary>
    //  Factory method for the default edge style with the default arrow.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle CreateEdgeStyle()
    {
      return ServiceRegistry.GetInstance().GetEdgeStyleFactory().Invoke(zaldaNia.jalsaTro.UI.Drawing.DefaultArrow.Default);
    }

    // <summary>
    // Returns the rectangle that encloses all nodes, edges and labels.
    // </summary>
    public virtual zaldaNia.Canvas.Geometry.Structs.RectD GetBounds()
    {
      // Starts from Empty, so a graph without nodes and edges yields Empty. Each += grows the
      // rectangle to include the added item.
      zaldaNia.Canvas.Geometry.Structs.RectD m = zaldaNia.Canvas.Geometry.Structs.RectD.Empty;
      foreach (INode node in Nodes)
      {
        // Node labels are included because they may extend beyond the node layout.
        m += zaldaNia.Canvas.Geometry.Structs.RectD.FromRectangle(node.Layout);
        foreach (ILabel label in node.Labels)
        {
          m += zaldaNia.Support.Extensions.OrientedRectangleExtensions.GetBounds(label.Layout);
        }
      }
      foreach (IEdge edge in Edges)
      {
        // Edges add their port locations and bend points. The stroke width and arrow geometry are
        // not taken into account.
        m += zaldaNia.Support.Extensions.PointExtensions.ToPointD(edge.SourcePort.Location);
        foreach (IBend bend in edge.Bends)
        {
          m += zaldaNia.Support.Extensions.PointExtensions.ToPointD(bend.Location);
        }
        m += zaldaNia.Support.Extensions.PointExtensions.ToPointD(edge.TargetPort.Location);
        foreach (ILabel label in edge.Labels)
        {
          m += zaldaNia.Support.Extensions.OrientedRectangleExtensions.GetBounds(label.Layout);
        }
      }
      return m;
    }

    // <summary>
    // Creates a new node with the given bounds, style and tag, adds it to this graph
    // and returns it.
    // </summary>
    public virtual INode CreateNode(zaldaNia.Canvas.Geometry.Structs.RectD bounds, zaldaNia.jalsaTro.UI.Drawing.INodeStyle style, object tag)
    {
      // The style is checked before anything is created, so a null style leaves the structure
      // untouched.
      if (style == null)
      {
        throw new System.ArgumentNullException("style");
      }
      // The node is only created here. It does not belong to the graph until AddNode below.
      INode node = graphStructure.CreateNode();
      node.Tag = tag;
      graphStructure.SetStyle(node, style);
      // Bounds are set before the creating callback so the callback sees the final geometry.
      SetBounds(node, bounds);
      OnCreatingNode(node);
      graphStructure.AddNode(node);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        // The unit is recorded after AddNode, so undoing it removes a node that is known to be
        // present.
        um.AddUnit(this.GetUndoUnitFactory().CreateNodeUndoUnit(node));
      }
      OnNodeCreated(node);
      // Bounds are applied a second time after OnNodeCreated, so handlers that moved or resized
      // the node during creation do not override the requested bounds.
      SetBounds(node, bounds);
      return node;
    }

    // <summary>
    // Adds the given node with the given style back to the graph structure.
    // </summary>
    private void RestoreNode(INode node, zaldaNia.jalsaTro.UI.Drawing.INodeStyle style)
    {
      // Used by redo and undo units. It repeats the creation callbacks and events but records no
      // new undo unit and does not touch the bounds.
      graphStructure.SetStyle(node, style);
      OnCreatingNode(node);
      graphStructure.AddNode(node);
      OnNodeCreated(node);
    }

    // <summary>
    // Callback that is invoked before a new node is added to the graph structure.
    // </summary>
    protected virtual void OnCreatingNode(INode node)
    {
    }

    // <summary>
    // Creates a new edge between the given nodes, adds it to this graph and returns it.
    // The ports at the nodes are created on demand.
    // </summary>
    public virtual IEdge CreateEdge(INode source, INode target, zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style, object tag)
    {
      // Both nodes must belong to this graph before any port is created. A failure here therefore
      // leaves no stray ports behind.
      if (!graphStructure.Contains(source))
      {
        throw new System.InvalidOperationException("Cannot create edge between nodes that don't belong to this graph.");
      }
      if (!graphStructure.Contains(target))
      {
        throw new System.InvalidOperationException("Cannot create edge between nodes that don't belong to this graph.");
      }
      if (style == null)
      {
        throw new System.ArgumentNullException("style");
      }
      // The source port is obtained before the target port. When candidate providers are off, this
      // means two ports are added in that order, each with its own undo unit.
      IPort sourcePort = CreateSourcePort(source);
      IPort targetPort = CreateTargetPort(target);
      // The port overload performs the actual edge creation and records the edge's undo unit.
      return CreateEdge(sourcePort, targetPort, style, tag);
    }

    // <summary>
    // Provides the target port at the given owner for a new edge. If port candidate
    // providers are used, the first valid candidate is taken; otherwise a new port is added.
    // </summary>
    protected virtual IPort CreateTargetPort(IPortOwner target)
    {
      IPort port = null;
      if (usePortCandidateProviders)
      {
        // A context without a canvas is created just to query candidates from the owner.
        zaldaNia.Canvas.Input.IInputModeContext ot = zaldaNia.Canvas.Input.InputModeContext2.Create(null, this);
        // Candidates are only consulted when the owner provides an IFilteredCandidateProvider.
        zaldaNia.jalsaTro.UI.Input.IFilteredCandidateProvider fpd = target.Lookup(typeof(zaldaNia.jalsaTro.UI.Input.IFilteredCandidateProvider)) as zaldaNia.jalsaTro.UI.Input.IFilteredCandidateProvider;
        if (fpd != null)
        {
          // Outgoing candidates are asked for here, although the port serves as the target.
          foreach (zaldaNia.jalsaTro.UI.Input.IPortCandidate desc in fpd.GetOutgoingCandidates(ot))
          {
            // Only the first valid candidate is used, in the order the provider returns them.
            // Invalid and dynamic candidates are skipped.
            if (desc.Validity == zaldaNia.jalsaTro.UI.Input.CandidateValidity.Valid)
            {
              port = desc.CreateInstance(ot);
              break;
            }
          }
        }
      }
      // When no candidate is found, a fresh port is added using the owner's default location
      // parameter and style. The added port is recorded for undo by AddPort.
      return port ?? AddPort(target, GraphExtensions.GetPortLocationParameter((IGraph)this, target), GraphExtensions.GetPortStyle(this, target), null);
    }

    // <summary>
    // Provides the source port at the given owner for a new edge. If port candidate
    // providers are used, the first valid candidate is taken; otherwise a new port is added.
    // </summary>
    protected virtual IPort CreateSourcePort(IPortOwner source)
    {
      IPort port = null;
      if (usePortCandidateProviders)
      {
        zaldaNia.Canvas.Input.IInputModeContext ot = zaldaNia.Canvas.Input.InputModeContext2.Create(null, this);
        zaldaNia.jalsaTro.UI.Input.IFilteredCandidateProvider fpd = source.Lookup(typeof(zaldaNia.jalsaTro.UI.Input.IFilteredCandidateProvider)) as zaldaNia.jalsaTro.UI.Input.IFilteredCandidateProvider;
        if (fpd != null)
        {
          // Incoming candidates are asked for here, although the port serves as the source.
          foreach (zaldaNia.jalsaTro.UI.Input.IPortCandidate desc in fpd.GetIncomingCandidates(ot))
          {
            if (desc.Validity == zaldaNia.jalsaTro.UI.Input.CandidateValidity.Valid)
            {
              port = desc.CreateInstance(ot);
              break;
            }
          }
        }
      }
      // Same fallback as for the target: a new port with the defaults for this owner kind.
      return port ?? AddPort(source, GraphExtensions.GetPortLocationParameter((IGraph)this, source), GraphExtensions.GetPortStyle(this, source), null);
    }

    // <summary>
    // Sets new ports for both endpoints of the edge. Ports that are no longer used
    // may be removed automatically.
    // </summary>
    public virtual void ReconnectEdge(IEdge edge, IPort sourcePort, IPort targetPort)
    {
      // All three items must be in the graph. Nothing changes before the checks pass.
      if (!graphStructure.Contains(edge))
      {
        throw new System.ArgumentException("Not in Graph", "edge");
      }
      if (!graphStructure.Contains(sourcePort))
      {
        throw new System.ArgumentException("Not in Graph", "sourcePort");
      }
      if (!graphStructure.Contains(targetPort))
      {
        throw new System.ArgumentException("Not in Graph", "targetPort");
      }
      IPort oldSourcePort = edge.SourcePort, oldTargetPort = edge.TargetPort;
      // Reconnecting to the same pair is a no-op, so no event is raised and no undo unit is
      // recorded.
      if (oldSourcePort == sourcePort && oldTargetPort == targetPort)
        return;

      // The ports are switched before the old ones are cleaned up. Otherwise CleanupPort would
      // still see this edge at them and keep them.
      SetEdgePorts(edge, sourcePort, targetPort);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        um.AddUnit(this.GetUndoUnitFactory().ReconnectEdgeUndoUnit(edge, oldSourcePort, oldTargetPort));
      }
      // An old port that is reused at either end is not cleaned up. If the old source became the
      // new target, CleanupPort still finds the edge and leaves the port alone.
      if (oldSourcePort != sourcePort)
      {
        this.CleanupPort(oldSourcePort);
      }
      // When the edge was a self-loop on one port, that port is only cleaned up once. Removing it
      // a second time would throw, because it is no longer in the graph.
      if (oldTargetPort != targetPort && oldTargetPort != oldSourcePort)
      {
        this.CleanupPort(oldTargetPort);
      }
    }

    // <summary>
    // Sets new ports for both endpoints of the edge and optionally removes unused old ports.
    // </summary>
    private void ReconnectEdgeInternal(IEdge edge, IPort sourcePort, IPort targetPort, bool cleanup)
    {
      // Variant used during edge tree removal. The cleanup flag lets callers keep old ports that
      // they are about to remove themselves.
      IPort oldSourcePort = edge.SourcePort, oldTargetPort = edge.TargetPort;
      SetEdgePorts(edge, sourcePort, targetPort);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        um.AddUnit(this.GetUndoUnitFactory().ReconnectEdgeUndoUnit(edge, oldSourcePort, oldTargetPort));
      }
      // Cleanup follows the same rules as ReconnectEdge: ports still in use are kept, and a shared
      // old port is handled only once.
      if (cleanup)
      {
        if (oldSourcePort != sourcePort)
        {
          this.CleanupPort(oldSourcePort);
        }
        if (oldTargetPort != targetPort && oldTargetPort != oldSourcePort)
        {
          this.CleanupPort(oldTargetPort);
        }
      }
    }

    // <summary>
    // Returns the port defaults that apply to the given port.
    // </summary>
    private IPortDefaults GetPortDefaults(IPort port)
    {
      // Any owner that is not an edge uses the node defaults.
      if (port.Owner is IEdge)
      {
        return this.EdgeDefaults.Ports;
      } else
      {
        return this.NodeDefaults.Ports;
      }
    }

    // <summary>
    // Returns the label defaults that apply to the given label.
    // </summary>
    private ILabelDefaults GetLabelDefaults(ILabel label)
    {
      // Any owner that is not an edge uses the node defaults.
      if (label.Owner is IEdge)
      {
        return this.EdgeDefaults.Labels;
      } else
      {
        return this.NodeDefaults.Labels;
      }
    }

    // <summary>
    // Gets the undo manager for this graph, if any.
    // </summary>
    private zaldaNia.Support.IUndoManager GetUndoManager()
    {
      // Resolved through Lookup on every call, so an override or chain link can supply or hide the
      // manager. It is null while undo is disabled, unless another link provides one.
      return Lookup(typeof(zaldaNia.Support.IUndoManager)) as zaldaNia.Support.IUndoManager;
    }

    // <summary>
    // Changes the ports of the given edge (including notifications).
    // </summary>
    private void SetEdgePorts(IEdge edge, IPort sourcePort, IPort targetPort)
    {
      // The old ports are read after the changing callback and before the switch, so the changed
      // event reports the ports the edge had just before the change.
      OnEdgeChanging(edge);
      IPort oldSourcePort = edge.SourcePort;
      IPort oldTargetPort = edge.TargetPort;
      graphStructure.ReconnectEdge(edge, sourcePort, targetPort);
      OnEdgeChanged(edge, oldSourcePort, oldTargetPort);
    }

    // <summary>
    // Returns the edges that are connected to the given port.
    // </summary>
    public virtual zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetAdjacentEdges(IPort port, EdgeDirections adjacencyType)
    {
      // Null is rejected before the membership test, so the caller gets the more specific
      // exception.
      if (port == null)
      {
        throw new System.ArgumentNullException("port");
      }
      if (!graphStructure.Contains(port))
      {
        throw new System.ArgumentOutOfRangeException("port", "The port is not part of this graph");
      }
      return graphStructure.GetAdjacentEdges(port, adjacencyType);
    }

    // <summary>
    // Returns the edges that are connected to the ports of the given port owner.
    // </summary>
    public virtual zaldaNia.Canvas.Model.IListEnumerable<IEdge> GetAdjacentEdges(IPortOwner portOwner, EdgeDirections adjacencyType)
    {
      if (portOwner == null)
      {
        throw new System.ArgumentNullException("portOwner");
      }
      // The cast selects the IModelItem overload of Contains.
      if (!graphStructure.Contains((zaldaNia.Canvas.Model.IModelItem) portOwner))
      {
        throw new System.ArgumentOutOfRangeException("portOwner", "The port owner is not part of this graph.");
      }
      return graphStructure.GetAdjacentEdges(portOwner, adjacencyType);
    }

    // <summary>
    // Creates a new edge between the given ports, adds it to this graph and returns it.
    // </summary>
    public virtual IEdge CreateEdge(IPort sourcePort, IPort targetPort, zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style, object tag)
    {
      // Both ports must be present and the style non-null before the edge is created. A failure
      // leaves the structure unchanged.
      if (!graphStructure.Contains(sourcePort))
      {
        throw new System.InvalidOperationException("Cannot create edge between ports that don't belong to this graph.");
      }
      if (!graphStructure.Contains(targetPort))
      {
        throw new System.InvalidOperationException("Cannot create edge between ports that don't belong to this graph.");
      }
      if (style == null)
      {
        throw new System.ArgumentNullException("style", "Null edge styles not supported.");
      }
      IEdge edge = graphStructure.CreateEdge();
      edge.Tag = tag;
      // Shares the code path with redo, so creation and redo raise the same callbacks and events.
      this.RestoreEdge(edge, sourcePort, targetPort, style);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        // The unit is recorded only after the edge is fully added and its events have fired.
        um.AddUnit(this.GetUndoUnitFactory().CreateEdgeUndoUnit(edge));
      }
      return edge;
    }

    // <summary>
    // Adds the given edge with the given ports and style to the graph structure.
    // </summary>
    private void RestoreEdge(IEdge edge, IPort sourcePort, IPort targetPort, zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style)
    {
      // The style is stored before the creating callback, so handlers see a styled edge.
      graphStructure.SetStyle(edge, style);
      OnCreatingEdge(edge, sourcePort, targetPort);
      graphStructure.AddEdge(edge, sourcePort, targetPort);
      OnEdgeCreated(edge);
    }

    // <summary>
    // Callback that is invoked before a new edge is added to the graph structure.
    // </summary>
    protected virtual void OnCreatingEdge(IEdge edge, IPort sourcePort, IPort targetPort)
    {
    }

    // <summary>
    // Returns whether the given item belongs to this graph.
    // </summary>
    public virtual bool Contains(zaldaNia.Canvas.Model.IModelItem item)
    {
      return graphStructure.Contains(item);
    }

    // <summary>
    // Sets the style of the given node.
    // </summary>
    public virtual void SetStyle(INode node, zaldaNia.jalsaTro.UI.Drawing.INodeStyle style)
    {
      // The identity check comes before validation. Assigning the current style is therefore a
      // no-op even for foreign nodes or a null style that equals the current one.
      if (node.Style == style)
        return;

      if (!graphStructure.Contains(node))
      {
        throw new System.InvalidOperationException("Cannot set the style to an item that is not in this graph.");
      }
      if (style == null)
      {
        throw new System.ArgumentNullException("style");
      }
      OnNodeChanging(node);
      // The old style is captured after the changing callback, so a callback that changes the
      // style would have its value restored on undo.
      zaldaNia.jalsaTro.UI.Drawing.INodeStyle oldStyle = node.Style;
      graphStructure.SetStyle(node, style);
      OnNodeChanged(node);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        // This unit calls the public SetStyle on undo and redo. While the engine replays, that
        // call records through the undo manager again.
        um.AddUnit(new DefaultGraph.SetNodeStyleUnit(this, node, oldStyle));
      }
    }

    // <summary>
    // Sets the style of the given label.
    // </summary>
    public virtual void SetStyle(ILabel label, zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style)
    {
      // Same ordering as for nodes: a matching style returns before the membership and null
      // checks.
      if (label.Style == style)
        return;

      if (!graphStructure.Contains(label))
      {
        throw new System.InvalidOperationException("Cannot set the style to an item that is not in this graph.");
      }
      if (style == null)
      {
        throw new System.ArgumentNullException("style");
      }
      OnLabelChanging(label);
      zaldaNia.jalsaTro.UI.Drawing.ILabelStyle oldStyle = label.Style;
      graphStructure.SetStyle(label, style);
      OnLabelChanged(label);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        um.AddUnit(new DefaultGraph.SetLabelStyleUnit(this, label, oldStyle));
      }
      // Runs after the undo unit is recorded. A size change triggered by the defaults is recorded
      // as its own step.
      AdjustLabelSize(label);
    }

    // <summary>
    // Callback that is invoked before a label is changed.
    // </summary>
    protected virtual void OnLabelChanging(ILabel label)
    {
    }

    // <summary>
    // Callback that is invoked before a node is changed.
    // </summary>
    protected virtual void OnNodeChanging(INode node)
    {
    }

    // <summary>
    // Callback that is invoked before a bend is changed.
    // </summary>
    protected virtual void OnBendChanging(IBend bend)
    {
    }

    // <summary>
    // Raises the node changed notifications.
    // </summary>
    protected virtual void OnNodeChanged(INode node)
    {
      // The view event fires before the graph event, so collection listeners are updated before
      // graph listeners.
      nodes.OnItemChanged(node);
      if (NodeChanged != null)
      {
        NodeChanged.Invoke(this, new zaldaNia.Canvas.Model.ItemEventArgs<INode>(node));
      }
    }

    // <summary>
    // Raises the bend changed notifications.
    // </summary>
    protected virtual void OnBendChanged(IBend bend)
    {
      bends.OnItemChanged(bend);
      if (BendChanged != null)
      {
        // The index is computed when the event is raised, so it reflects the bend's position after
        // the change.
        BendChanged.Invoke(this, new BendEventArgs(bend, bend.Owner, GraphExtensions.GetIndex(bend)));
      }
    }

    // <summary>
    // Raises the label changed notifications.
    // </summary>
    protected virtual void OnLabelChanged(ILabel label)
    {
      // Any owner that is not a node is routed to the edge label view.
      if (label.Owner is INode)
      {
        nodeLabels.OnItemChanged(label);
      } else
      {
        edgeLabels.OnItemChanged(label);
      }
      if (LabelChanged != null)
      {
        LabelChanged.Invoke(this, new LabelWithOwner(label, label.Owner));
      }
    }

    // <summary>
    // Sets the style of the given edge.
    // </summary>
    public virtual void SetStyle(IEdge edge, zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style)
    {
      // Same ordering as for nodes: a matching style returns before validation.
      if (edge.Style == style)
        return;

      if (!graphStructure.Contains(edge))
      {
        throw new System.InvalidOperationException("Cannot set the style to an item that is not in this graph.");
      }
      if (style == null)
      {
        throw new System.ArgumentNullException("style");
      }
      // Here the old style is captured before the changing callback, unlike the node and label
      // variants.
      zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle oldStyle = edge.Style;
      OnEdgeChanging(edge);
      graphStructure.SetStyle(edge, style);
      // The ports are unchanged, so the current ports are passed as both old and new ends.
      OnEdgeChanged(edge, edge.SourcePort, edge.TargetPort);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        um.AddUnit(new DefaultGraph.SetEdgeStyleUnit(this, edge, oldStyle));
      }
    }

    // <summary>
    // Sets the style of the given port.
    // </summary>
    public virtual void SetStyle(IPort port, zaldaNia.jalsaTro.UI.Drawing.IPortStyle style)
    {
      // Same ordering as for the other styles: a matching style returns before validation.
      if (port.Style == style)
        return;

      if (!graphStructure.Contains(port))
      {
        throw new System.InvalidOperationException("Cannot set the style to an item that is not in this graph.");
      }
      if (style == null)
      {
        throw new System.ArgumentNullException("style");
      }
      zaldaNia.jalsaTro.UI.Drawing.IPortStyle oldStyle = port.Style;
      // The core method is reused by the undo unit, which must not record another unit while
      // replaying.
      this.SetPortStyleCore(port, style);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        um.AddUnit(new DefaultGraph.SetPortStyleUnit(this, port, oldStyle));
      }
    }

    // <summary>
    // Sets the style of the given port (including notifications).
    // </summary>
    private void SetPortStyleCore(IPort port, zaldaNia.jalsaTro.UI.Drawing.IPortStyle style)
    {
      OnPortChanging(port);
      graphStructure.SetStyle(port, style);
      OnPortChanged(port);
    }

    // <summary>
    // Callback that is invoked before an edge is changed.
    // </summary>
    protected virtual void OnEdgeChanging(IEdge edge)
    {
    }

    // <summary>
    // Raises the edge changed notifications.
    // </summary>
    protected virtual void OnEdgeChanged(IEdge edge, IPort oldSource, IPort oldTarget)
    {
      edges.OnItemChanged(edge);
      if (EdgeChanged != null)
      {
        EdgeChanged.Invoke(this, new EdgeEventArgs(edge, oldSource, oldTarget));
      }
    }

    // <summary>
    // Callback that is invoked before a port is changed.
    // </summary>
    protected virtual void OnPortChanging(IPort port)
    {
    }

    // <summary>
    // Raises the port changed notifications.
    // </summary>
    protected virtual void OnPortChanged(IPort port)
    {
      // Any owner that is not a node is routed to the edge port view.
      if (port.Owner is INode)
      {
        nodePorts.OnItemChanged(port);
      } else
      {
        edgePorts.OnItemChanged(port);
      }
      if (PortChanged != null)
      {
        PortChanged.Invoke(this, new PortEventArgs(port, port.Owner));
      }
    }

    // <summary>
    // Adds a new bend at the given index to the given edge.
    // </summary>
    public virtual IBend AddBend(IEdge edge, int index, zaldaNia.Canvas.Geometry.Structs.PointD location)
    {
      // Only membership of the edge is checked. The index is passed to the structure as given.
      if (!graphStructure.Contains(edge))
      {
        throw new System.ArgumentException("Edge does not belong to this graph.", "edge");
      }
      // The location is set before and after insertion. The first call lets the adding callback
      // see the intended point, and the second restores it if insertion or the callback moved the
      // bend.
      IBend bend = graphStructure.CreateBend(edge);
      SetBendLocation(bend, location);
      OnAddingBend(edge, bend, index);
      graphStructure.AddBend(edge, index, bend);
      SetBendLocation(bend, location);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        // The index recorded here is the requested one. The unit reinserts the bend at that index
        // on redo.
        um.AddUnit(this.GetUndoUnitFactory().AddBendUndoUnit(bend, index));
      }
      OnBendAdded(bend);
      return bend;
    }

    // <summary>
    // Adds the given bend back to the given edge.
    // </summary>
    private void RestoreBend(IBend bend, IEdge edge, int index, zaldaNia.Canvas.Geometry.Structs.PointD location)
    {
      // Mirror of AddBend without recording an undo unit. It is used when replaying bend units.
      SetBendLocation(bend, location);
      OnAddingBend(edge, bend, index);
      graphStructure.AddBend(edge, index, bend);
      SetBendLocation(bend, location);
      OnBendAdded(bend);
    }

    // <summary>
    // Sets the location of the given bend.
    // </summary>
    private static void SetBendLocation(IBend bend, zaldaNia.Canvas.Geometry.Structs.PointD point)
    {
      // Writers are tried in order: IPositionSettable first, then the result for IMutablePoint
      // cast to IPositionSettable. If neither is available, the bend keeps its location silently.
      zaldaNia.Canvas.Geometry.IPositionSettable morhlspljh = bend.Lookup(typeof(zaldaNia.Canvas.Geometry.IPositionSettable)) as zaldaNia.Canvas.Geometry.IPositionSettable;
      if (morhlspljh == null)
      {
        morhlspljh = bend.Lookup(typeof(zaldaNia.Canvas.Geometry.IMutablePoint)) as zaldaNia.Canvas.Geometry.IPositionSettable;
      }
      if (morhlspljh != null)
      {
        morhlspljh.X = point.X;
        morhlspljh.Y = point.Y;
      }
    }

    // <summary>
    // Callback that is invoked before a bend is inserted.
    // </summary>
    protected virtual void OnAddingBend(IEdge edge, IBend bend, int index)
    {
    }

    // <summary>
    // Raises the bend added notifications.
    // </summary>
    protected virtual void OnBendAdded(IBend bend)
    {
      bends.OnItemAdded(bend);
      if (this.BendAdded != null)
      {
        this.BendAdded.Invoke(this, new zaldaNia.Canvas.Model.ItemEventArgs<IBend>(bend));
      }
    }

    // <summary>
    // Moves the given bend to the given location.
    // </summary>
    public virtual void MoveBend(IBend bend, zaldaNia.Canvas.Geometry.Structs.PointD location)
    {
      // This call does no membership check, records no undo unit and raises no bend event. Only the
      // location report and a display refresh are signalled.
      var oldLocation = new zaldaNia.Canvas.Geometry.Structs.PointD(bend.Location);
      SetBendLocation(bend, location);
      bendLocationReporter.OnLocationChanged(bend, oldLocation);
      RefreshDisplays();
    }

    // <summary>
    // Removes the given bend from its edge.
    // </summary>
    public virtual void Remove(IBend bend)
    {
      zaldaNia.Support.IUndoManager um;
      // Membership is tested through the bend's owning edge. A bend whose edge is not in this
      // graph causes an exception.
      if (graphStructure.Contains(bend.Owner))
      {
        um = GetUndoManager();
        if (um == null)
        {
          this.RemoveBendCore(bend);
        } else
        {
          // The unit is created before removal because RemoveBendUnit reads the bend's index and
          // location from the live edge in its constructor.
          zaldaNia.Support.IUndoUnit unit = this.GetUndoUnitFactory().RemoveBendUndoUnit(bend);
          this.RemoveBendCore(bend);
          um.AddUnit(unit);
        }
      } else
      {
        throw new System.ArgumentException("Bend not in this graph!");
      }
    }

    // <summary>
    // Removes the given bend (including notifications).
    // </summary>
    private void RemoveBendCore(IBend bend)
    {
      IEdge edge = bend.Owner;
      OnRemovingBend(bend);
      // The index is taken before removal, so the removed event can report where the bend used to
      // be.
      int bendIndex = GraphExtensions.GetIndex(bend);
      graphStructure.RemoveBend(bend);
      OnBendRemoved(edge, bend, bendIndex);
    }

    // <summary>
    // Callback that is invoked before a bend is removed.
    // </summary>
    protected virtual void OnRemovingBend(IBend bend)
    {
    }

    // <summary>
    // Raises the bend removed notifications.
    // </summary>
    protected virtual void OnBendRemoved(IEdge owner, IBend bend, int index)
    {
      bends.OnItemRemoved(bend);
      if (this.BendRemoved != null)
      {
        this.BendRemoved.Invoke(this, new BendEventArgs(bend, owner, index));
      }
    }

    // <summary>
    // Adds a new port to the given owner and returns it.
    // </summary>
    public virtual IPort AddPort([zaldaNia.Support.Annotations.NotNull] IPortOwner portOwner, [zaldaNia.Support.Annotations.NotNull] IPortLocationModelParameter locationModelParameter, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Drawing.IPortStyle portStyle, object tag)
    {
      // The owner must be in the graph and the style non-null. The location parameter is not
      // checked for null or support here.
      if (!graphStructure.Contains((zaldaNia.Canvas.Model.IModelItem) portOwner))
      {
        throw new System.ArgumentException("Not in graph", "portOwner");
      }
      if (portStyle == null)
      {
        throw new System.ArgumentNullException("portStyle");
      }
      IPort port = graphStructure.CreatePort(portOwner);
      // Tag and style are set before the adding callback, so handlers see a fully configured port.
      port.Tag = tag;
      graphStructure.SetStyle(port, portStyle);
      OnAddingPort(portOwner, port);
      graphStructure.AddPort(portOwner, port, locationModelParameter);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        // Recorded after the port is in the structure and before the added event. Undo removes the
        // port without cleaning up edges.
        um.AddUnit(this.GetUndoUnitFactory().CreatePortUndoUnit(port));
      }
      OnPortAdded(port);
      return port;
    }

    // <summary>
    // Sets the location parameter of the given port.
    // </summary>
    public virtual void SetPortLocationParameter(IPort port, IPortLocationModelParameter location)
    {
      // Assigning the current parameter returns before validation.
      if (port.LocationModelParameter == location)
        return;

      if (!graphStructure.Contains(port))
      {
        throw new System.ArgumentException("Not in graph", "port");
      }
      if (location == null)
      {
        throw new System.ArgumentNullException("location");
      }
      // The parameter must accept the port's owner kind, for example a bend-anchored parameter on
      // an edge port.
      if (!location.Supports(port.Owner))
      {
        throw new System.ArgumentException("The parameter does not support this port", "location");
      }
      // The old value is kept for the unit. Consecutive changes to the same port are merged by
      // TryAbsorb in SetPortLocationParameterUnit.
      IPortLocationModelParameter oldLocation = port.LocationModelParameter;
      this.SetPortLocationParameterCore(port, location);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        um.AddUnit(new DefaultGraph.SetPortLocationParameterUnit(this, port, oldLocation));
      }
      RefreshDisplays();
    }

    // <summary>
    // Sets the location parameter of the given port (including notifications).
    // </summary>
    private void SetPortLocationParameterCore(IPort port, IPortLocationModelParameter location)
    {
      IPortLocationModelParameter oldLocation = port.LocationModelParameter;
      OnPortChanging(port);
      graphStructure.SetPortLocationParameter(port, location);
      OnPortChanged(port);
      portLocationReporter.OnLocationModelParameterChanged(port, oldLocation);
    }

    // <summary>
    // Adds the given port back to the given owner.
    // </summary>
    private void RestorePort(IPort port, IPortOwner owner, IPortLocationModelParameter location, zaldaNia.jalsaTro.UI.Drawing.IPortStyle portStyle)
    {
      // Replays port creation without recording an undo unit. The owner must already be back in
      // the graph for AddPort to succeed.
      graphStructure.SetStyle(port, portStyle);
      OnAddingPort(owner, port);
      graphStructure.AddPort(owner, port, location);
      OnPortAdded(port);
    }

    // <summary>
    // Callback that is invoked before a port is added.
    // </summary>
    protected virtual void OnAddingPort(IPortOwner node, IPort port)
    {
    }

    // <summary>
    // Raises the port added notifications.
    // </summary>
    protected virtual void OnPortAdded(IPort port)
    {
      // Any owner that is not a node is routed to the edge port view.
      if (port.Owner is INode)
      {
        nodePorts.OnItemAdded(port);
      } else
      {
        edgePorts.OnItemAdded(port);
      }
      if (PortAdded != null)
      {
        PortAdded.Invoke(this, new zaldaNia.Canvas.Model.ItemEventArgs<IPort>(port));
      }
    }

    // <summary>
    // Removes a port from this graph together with the edges that are connected to it.
    // </summary>
    public virtual void Remove(IPort port)
    {
      // A port outside the graph is rejected with an exception at the end.
      if (graphStructure.Contains(port))
      {
        zaldaNia.Support.IUndoManager um = GetUndoManager();
        zaldaNia.Support.IUndoUnit unit;
        if (um == null)
        {
          unit = null;
        } else
        {
          // The unit is created before any change so that it captures the port's owner and
          // location parameter while the port is still attached.
          unit = this.GetUndoUnitFactory().RemovePortUndoUnit(port);
        }

        IPort sourcePort = null, targetPort = null;
        // For a port that sits on an edge, the edge's current ends are remembered. If removing the
        // dependent edges reconnects that edge, the change can be detected afterwards.
        IEdge touches = (port.Owner) as IEdge;
        if (touches != null)
        {
          sourcePort = touches.SourcePort;
          targetPort = touches.TargetPort;
        }
        // Receives a port at a helper node that still carries edges after the tree removal. That
        // helper node is removed at the end.
        IPort survivor = null;

        // Covers edges in both directions, including self-loops at this port.
        zaldaNia.Canvas.Model.IListEnumerable<IEdge> edges = graphStructure.GetAdjacentEdges(port, EdgeDirections.All);
        if (edges.Count > 0)
        {
          // The adjacency is copied into a set because removing and reconnecting edges changes the
          // live list. The set also drops duplicates, such as a self-loop listed twice.
          System.Collections.Generic.IEnumerable<IEdge> target = new System.Collections.Generic.HashSet<IEdge>(edges);
          foreach (IEdge e in target)
          {
            // An earlier iteration may already have removed this edge as part of an edge tree.
            if (!graphStructure.Contains(e))
              continue;

            // An edge that itself has edges attached to its ports is removed with its attached
            // edges moved to a surviving port. The port being removed is passed as the preferred
            // survivor.
            if (GraphExtensions.GetDegree((IGraph)this, (IPortOwner) e) > 0)
            {
              survivor = this.RemoveEdgeKeepingPorts(e, port);
            } else
            {
              // Edges without attached edges are removed directly. Ports at their other end are
              // not cleaned up here.
              RemoveEdgeWithUndo(e);
            }
          }
        }
        // The port itself is removed only after all its edges are gone, so the structure never
        // holds an edge that ends at a missing port.
        RemovePortCore(port);
        if (unit != null)
        {
          // The port unit is recorded after the edge units, so undo restores the port before the
          // edges that refer to it.
          um.AddUnit(unit);
        }
        // If the owning edge was reconnected while its attached edges were handled, its endpoint
        // ports have changed, and the edge is removed as well.
        if (touches != null && (touches.SourcePort != sourcePort || touches.TargetPort != targetPort))
        {
          RemoveEdgeWithUndo(touches);
        }
        // A helper node left with a surviving port is removed together with its remaining edges.
        if (survivor != null && survivor.Owner is INode)
        {
          Remove((INode) survivor.Owner);
        }
      } else
      {
        throw new System.ArgumentException("Not in Graph", "port");
      }
    }

    // <summary>
    // Removes the given port (including notifications).
    // </summary>
    private void RemovePortCore(IPort port)
    {
      // The owner is read before removal because the port no longer has an owner afterwards.
      IPortOwner a = port.Owner;
      OnRemovingPort(port);
      graphStructure.RemovePort(port);
      OnPortRemoved(a, port);
    }

    // <summary>
    // Raises the port removed notifications.
    // </summary>
    protected virtual void OnPortRemoved(IPortOwner oldOwner, IPort port)
    {
      // The removed event carries the old owner, because the port itself no longer reports one.
      if (oldOwner is INode)
      {
        nodePorts.OnItemRemoved(port);
      } else
      {
        edgePorts.OnItemRemoved(port);
      }
      if (PortRemoved != null)
      {
        PortRemoved.Invoke(this, new PortEventArgs(port, oldOwner));
      }
    }

    // <summary>
    // Callback that is invoked before a port is removed.
    // </summary>
    protected virtual void OnRemovingPort(IPort port)
    {
    }

    // <summary>
    // Adds a label to the given node or edge and returns it.
    // </summary>
    public virtual ILabel AddLabel(ILabelOwner item, ILabelModelParameter labelModelParameter, zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, string text, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize, object tag)
    {
      // All arguments are validated before the owner check. Text may be empty but not null.
      if (labelModelParameter == null)
        throw new System.ArgumentNullException("labelModelParameter");

      if (style == null)
        throw new System.ArgumentNullException("style");

      if (text == null)
        throw new System.ArgumentNullException("text");

      // Only nodes and edges may own labels. Any other ILabelOwner is rejected.
      if (item is IEdge) 
      {
        if (!graphStructure.Contains((IEdge) item))
        {
          throw new System.InvalidOperationException("Cannot add a label to an item that is not in this graph.");
        }
      } else if (item is INode) 
      {
        if (!graphStructure.Contains((INode) item))
        {
          throw new System.InvalidOperationException("Cannot add a label to an item that is not in this graph.");
        }
      } else 
      {
        throw new System.ArgumentOutOfRangeException("item", "Item needs to be either node or edge.");
      }
      return item is INode ? this.AddNodeLabel(item, labelModelParameter, style, text, preferredSize, tag) : this.AddEdgeLabel(item, labelModelParameter, style, text, preferredSize, tag);
    }

    // <summary>
    // Adds a label to a node.
    // </summary>
    private ILabel AddNodeLabel(ILabelOwner owner, ILabelModelParameter labelModelParameter, zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, string text, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize, object tag)
    {
      // The label is created with its parameter, but the Supports check needs the label attached
      // to its owner, so the check only happens after AddLabel.
      ILabel label = graphStructure.CreateLabel(owner, labelModelParameter);
      label.Tag = tag;
      graphStructure.SetLabelText(label, text);
      graphStructure.SetStyle(label, style);
      // The size is set before the adding callback so handlers see the preferred size.
      this.SetLabelSizeCore(label, preferredSize);
      OnAddingNodeLabel((INode) owner, label);
      graphStructure.AddLabel(owner, label);
      // An unsupported parameter is detected after attachment. The label is taken out of the
      // structure again before the exception, without any event having been raised for it.
      if (!labelModelParameter.Supports(label))
      {
        graphStructure.RemoveLabel(label);
        throw new System.ArgumentOutOfRangeException("labelModelParameter", "The parameter does not support this kind of label.");
      }
      // The size is set again because attaching the label or the callback may have changed it.
      this.SetLabelSizeCore(label, preferredSize);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        um.AddUnit(this.GetUndoUnitFactory().CreateLabelUndoUnit(label));
      }
      OnNodeLabelAdded(label);
      return label;
    }

    // <summary>
    // Adds the given label back to the given node.
    // </summary>
    private void RestoreNodeLabel(ILabel label, ILabelOwner owner, zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, ILabelModelParameter labelModelParameter)
    {
      // Replays a label addition without the Supports check and without recording an undo unit.
      // Text and size stay on the label object.
      graphStructure.SetLabelModelParameter(label, labelModelParameter);
      graphStructure.SetStyle(label, style);
      OnAddingNodeLabel((INode) owner, label);
      graphStructure.AddLabel(owner, label);
      OnNodeLabelAdded(label);
    }

    // <summary>
    // Adds a label to an edge.
    // </summary>
    private ILabel AddEdgeLabel(ILabelOwner owner, ILabelModelParameter labelModelParameter, zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, string text, zaldaNia.Canvas.Geometry.Structs.SizeD preferredSize, object tag)
    {
      ILabel label = graphStructure.CreateLabel(owner, labelModelParameter);
      label.Tag = tag;
      graphStructure.SetLabelText(label, text);
      graphStructure.SetStyle(label, style);
      this.SetLabelSizeCore(label, preferredSize);
      OnAddingEdgeLabel((IEdge) owner, label);
      graphStructure.AddLabel(owner, label);
      // Same post-attachment check as for node labels. The label is removed silently before the
      // exception.
      if (!labelModelParameter.Supports(label))
      {
        graphStructure.RemoveLabel(label);
        throw new System.ArgumentOutOfRangeException("labelModelParameter", "The parameter does not support this kind of label.");
      }
      this.SetLabelSizeCore(label, preferredSize);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        um.AddUnit(this.GetUndoUnitFactory().CreateLabelUndoUnit(label));
      }
      OnEdgeLabelAdded(label);
      return label;
    }

    // <summary>
    // Adds the given label back to the given edge.
    // </summary>
    private void RestoreEdgeLabel(ILabel label, ILabelOwner owner, zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style, ILabelModelParameter labelModelParameter)
    {
      graphStructure.SetLabelModelParameter(label, labelModelParameter);
      graphStructure.SetStyle(label, style);
      OnAddingEdgeLabel((IEdge) owner, label);
      graphStructure.AddLabel(owner, label);
      OnEdgeLabelAdded(label);
    }

    // <summary>
    // Factory method for the default label model parameter of node labels.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual ILabelModelParameter CreateNodeLabelModelParameter()
    {
      // Each call creates a new model instance, so default parameters of different graphs do not
      // share a model.
      return new zaldaNia.jalsaTro.UI.LabelModels.InteriorLabelModel().CreateParameter2();
    }

    // <summary>
    // Factory method for the default label model parameter of edge labels.
    // </summary>
    [zaldaNia.Support.Annotations.NotNull]
    protected virtual ILabelModelParameter CreateEdgeLabelModelParameter()
    {
      return new zaldaNia.jalsaTro.UI.LabelModels.RotatingEdgeLabelModel().CreateParameter2();
    }

    // <summary>
    // Whether new edges between nodes take their ports from the port candidate providers of the nodes.
    // </summary>
    public bool UsePortCandidateProviders
    {
      get
      {
        return usePortCandidateProviders;
      }
      set
      {
        // Only affects edges created between nodes. CreateEdge with ports ignores this flag.
        usePortCandidateProviders = value;
      }
    }

    // <summary>
    // Sets the text of the given label.
    // </summary>
    public virtual void SetLabelText(ILabel label, string text)
    {
      string oldText = label.Text;
      // Unchanged text returns first, so null is accepted when the old text is null too.
      if (oldText == text)
        return;

      if (text == null)
      {
        throw new System.ArgumentNullException("text");
      }
      if (!graphStructure.Contains(label))
      {
        throw new System.ArgumentException("Label does not belong to this graph.", "label");
      }
      this.SetLabelTextCore(label, text);
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        // Successive text changes of one label may be merged into one unit through TryMerge and
        // TryAbsorb.
        um.AddUnit(new DefaultGraph.SetLabelTextUnit(this, label, oldText));
      }
      // A size adjustment made by the defaults is recorded as a separate step after the text unit.
      AdjustLabelSize(label);
      RefreshDisplays();
    }

    // <summary>
    // Adjusts the preferred size of the label if the defaults ask for it.
    // </summary>
    private void AdjustLabelSize(ILabel label)
    {
      // Driven by the defaults of the label's owner kind, not by a setting on the label.
      if (GetLabelDefaults(label).AutoAdjustPreferredSize)
      {
        GraphExtensions.UpdateLabelSize(this, label);
      }
    }

    // <summary>
    // Sets the text of the given label (including notifications).
    // </summary>
    private void SetLabelTextCore(ILabel label, string text)
    {
      string oldText = label.Text;
      OnLabelChanging(label);
      graphStructure.SetLabelText(label, text);
      OnLabelChanged(label);
      labelTextReporter.OnTextChanged(label, oldText);
    }

    // <summary>
    // Callback that is invoked before a label is added to a node.
    // </summary>
    protected virtual void OnAddingNodeLabel(INode item, ILabel label)
    {
    }

    // <summary>
    // Callback that is invoked before a label is added to an edge.
    // </summary>
    protected virtual void OnAddingEdgeLabel(IEdge item, ILabel label)
    {
    }

    // <summary>
    // Removes the given label from the graph.
    // </summary>
    public virtual void Remove(ILabel label)
    {
      if (graphStructure.Contains(label))
      {
        zaldaNia.Support.IUndoManager um = GetUndoManager();
        if (um == null)
        {
          this.RemoveLabelCore(label);
        } else
        {
          zaldaNia.Support.IUndoUnit unit = this.GetUndoUnitFactory().RemoveLabelUndoUnit(label);
          this.RemoveLabelCore(label);
          um.AddUnit(unit);
        }
      } else
      {
        throw new System.ArgumentException("Label not in this graph!");
      }
    }

    // <summary>
    // Removes the given label (including notifications).
    // </summary>
    private void RemoveLabelCore(ILabel label)
    {
      // Only node and edge owners are handled. Any other owner throws before the label is touched.
      ILabelOwner owner = label.Owner;
      if (owner is INode)
      {
        OnRemovingNodeLabel(label);
        graphStructure.RemoveLabel(label);
        OnNodeLabelRemoved(owner, label);
      } else if (owner is IEdge)
      {
        OnRemovingEdgeLabel(label);
        graphStructure.RemoveLabel(label);
        OnEdgeLabelRemoved(owner, label);
      } else
      {
        throw new System.ArgumentOutOfRangeException();
      }
    }

    // <summary>
    // Sets the preferred size of the given label.
    // </summary>
    public virtual void SetLabelPreferredSize(ILabel label, zaldaNia.Canvas.Geometry.Structs.SizeD size)
    {
      // The old size is captured as plain numbers so the undo unit restores exactly these values.
      double w = label.PreferredSize.Width, h = label.PreferredSize.Height;
      // Both dimensions are compared exactly. A change in either one counts.
      if (w != size.Width || h != size.Height)
      {
        OnLabelChanging(label);

        this.SetLabelSizeCore(label, size);
        OnLabelChanged(label);
        RefreshDisplays();
        zaldaNia.Support.IUndoManager um = GetUndoManager();
        if (um != null)
        {
          // The unit is recorded last, after the change and the refresh. It stores the old size
          // and swaps it in on undo.
          um.AddUnit(new DefaultGraph.SetLabelPreferredSizeUnit(this, label, new zaldaNia.Canvas.Geometry.Structs.SizeD(w, h)));
        }
      }
    }

    // <summary>
    // Writes the given size into the label.
    // </summary>
    private void SetLabelSizeCore(ILabel label, zaldaNia.Canvas.Geometry.Structs.SizeD size)
    {
      // Writers are tried in order: ISizeSettable first, then the result for IMutableSize cast to
      // ISizeSettable. Without either, the size is left unchanged.
      zaldaNia.Canvas.Geometry.ISizeSettable hzody = label.Lookup(typeof(zaldaNia.Canvas.Geometry.ISizeSettable)) as zaldaNia.Canvas.Geometry.ISizeSettable;
      if (hzody == null)
      {
        hzody = label.Lookup(typeof(zaldaNia.Canvas.Geometry.IMutableSize)) as zaldaNia.Canvas.Geometry.ISizeSettable;
      }
      if (hzody != null)
      {
        var oldSize = label.PreferredSize;
        hzody.Width = size.Width;
        hzody.Height = size.Height;
        labelSizeReporter.OnPreferredSizeChanged(label, oldSize);
      }
    }

    // <summary>
    // Sets the label model parameter that determines the placement of the label.
    // </summary>
    public virtual void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter)
    {
      // Assigning the current parameter returns before validation.
      if (label.LabelModelParameter == parameter)
        return;

      // The parameter is dereferenced here, so a null parameter fails with a
      // NullReferenceException unless it matches the current one.
      if (!parameter.Supports(label))
      {
        throw new System.ArgumentOutOfRangeException("parameter", "The parameter does not support the label.");
      }
      if (!graphStructure.Contains(label))
      {
        throw new System.ArgumentOutOfRangeException("label", "Label does not belong to this graph.");
      }
      ILabelModelParameter oldParameter = label.LabelModelParameter;
      this.SetLabelModelParameterCore(label, parameter);
      RefreshDisplays();
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        um.AddUnit(new DefaultGraph.SetLabelModelParameterUnit(this, label, oldParameter));
      }
    }

    // <summary>
    // Sets the label model parameter of the label (including notifications).
    // </summary>
    private void SetLabelModelParameterCore(ILabel label, ILabelModelParameter parameter)
    {
      OnLabelChanging(label);
      graphStructure.SetLabelModelParameter(label, parameter);
      OnLabelChanged(label);
    }

    // <summary>
    // Raises the label added notifications for a node label.
    // </summary>
    protected virtual void OnNodeLabelAdded(ILabel label)
    {
      // Routing is strict. A node label passed to the edge handler, or the reverse, throws instead
      // of updating the wrong view.
      if (label.Owner is INode)
      {
        nodeLabels.OnItemAdded(label);
      } else
      {
        throw new System.NotSupportedException();
      }
      if (this.LabelAdded != null)
      {
        this.LabelAdded.Invoke(this, new zaldaNia.Canvas.Model.ItemEventArgs<ILabel>(label));
      }
    }

    // <summary>
    // Raises the label added notifications for an edge label.
    // </summary>
    protected virtual void OnEdgeLabelAdded(ILabel label)
    {
      // Routing is strict in the same way as for node labels.
      if (label.Owner is IEdge)
      {
        edgeLabels.OnItemAdded(label);
      } else
      {
        throw new System.NotSupportedException();
      }
      if (this.LabelAdded != null)
      {
        this.LabelAdded.Invoke(this, new zaldaNia.Canvas.Model.ItemEventArgs<ILabel>(label));
      }
    }

    // <summary>
    // Callback that is invoked before a node label is removed.
    // </summary>
    protected virtual void OnRemovingNodeLabel(ILabel label)
    {
    }

    // <summary>
    // Raises the label removed notifications for a node label.
    // </summary>
    protected virtual void OnNodeLabelRemoved(ILabelOwner owner, ILabel label)
    {
      nodeLabels.OnItemRemoved(label);
      if (LabelRemoved != null)
      {
        LabelRemoved.Invoke(this, new LabelWithOwner(label, owner));
      }
    }

    // <summary>
    // Callback that is invoked before an edge label is removed.
    // </summary>
    protected virtual void OnRemovingEdgeLabel(ILabel label)
    {
    }

    // <summary>
    // Raises the label removed notifications for an edge label.
    // </summary>
    protected virtual void OnEdgeLabelRemoved(ILabelOwner owner, ILabel label)
    {
      edgeLabels.OnItemRemoved(label);
      if (LabelRemoved != null)
      {
        LabelRemoved.Invoke(this, new LabelWithOwner(label, owner));
      }
    }

    // <summary>
    // Sets the bounds of the given node.
    // </summary>
    public virtual void SetBounds(INode node, zaldaNia.Canvas.Geometry.Structs.RectD bounds)
    {
      // The rectangle writer is looked up under IRectangleSetter first, then under GeometryBase.
      // If neither yields a writer, the bounds stay unchanged and no refresh is signalled.
      zaldaNia.Canvas.Geometry.IRectangleSetter setter = node.Lookup(typeof(zaldaNia.Canvas.Geometry.IRectangleSetter)) as zaldaNia.Canvas.Geometry.IRectangleSetter;
      var oldBounds = new zaldaNia.Canvas.Geometry.Structs.RectD(node.Layout.X, node.Layout.Y, node.Layout.Width, node.Layout.Height);
      if (setter != null)
      {
        // Bounds changes record no undo unit and raise no node changed event. Only the bounds
        // report and a display refresh are signalled.
        setter.SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        boundsReporter.OnBoundsChanged(node, oldBounds);
        RefreshDisplays();
      } else
      {
        setter = node.Lookup(typeof(zaldaNia.Canvas.Geometry.GeometryBase)) as zaldaNia.Canvas.Geometry.IRectangleSetter;
        if (setter != null)
        {
          setter.SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
          boundsReporter.OnBoundsChanged(node, oldBounds);
          RefreshDisplays();
        }
      }
    }

    // <summary>
    // All items of this graph.
    // </summary>
    public zaldaNia.Canvas.Model.IObservableCollection<zaldaNia.Canvas.Model.IModelItem> CollectionModel
    {
      get { return collectionModel; }
    }

    /// <summary>
    /// Read-only view. Nodes are added and removed only through this graph's methods.
    /// </summary>
    public zaldaNia.Canvas.Model.IObservableCollection<INode> Nodes
    {
      get { return nodes; }
    }

    public zaldaNia.Canvas.Model.IObservableCollection<ILabel> EdgeLabels
    {
      get { return edgeLabels; }
    }

    public zaldaNia.Canvas.Model.IObservableCollection<ILabel> NodeLabels
    {
      get { return nodeLabels; }
    }

    public zaldaNia.Canvas.Model.IObservableCollection<IBend> Bends
    {
      get { return bends; }
    }

    public zaldaNia.Canvas.Model.IObservableCollection<IPort> Ports
    {
      get { return ports; }
    }

    public zaldaNia.Canvas.Model.IObservableCollection<IEdge> Edges
    {
      get { return edges; }
    }

    // <summary>
    // Notifies that all displays of this graph need to be refreshed.
    // </summary>
    public virtual void RefreshDisplays()
    {
      // Displays are refreshed through the DisplaysInvalidated event only. This graph holds no
      // reference to any canvas.
      OnDisplaysInvalidated(System.EventArgs.Empty);
    }

    // <summary>
    // Raises the DisplaysInvalidated event.
    // </summary>
    protected virtual void OnDisplaysInvalidated(System.EventArgs args)
    {
      if (DisplaysInvalidated != null)
      {
        DisplaysInvalidated(this, args);
      }
    }

    // <summary>
    // Removes the given node together with its edges from the graph.
    // </summary>
    public virtual void Remove(INode node)
    {
      // A node outside the graph is rejected with an exception at the end.
      if (graphStructure.Contains(node))
      {
        zaldaNia.Support.IUndoManager um = GetUndoManager();
        zaldaNia.Support.IUndoUnit unit;
        if (um == null)
        {
          unit = null;
        } else
        {
          // The node unit is created before the edges are removed, so it captures the node's style
          // while the node is intact.
          unit = this.GetUndoUnitFactory().RemoveNodeUndoUnit(node);
        }
        OnRemovingNode(node);
        // The adjacency is copied because removing edges changes the live list. Edge removal may
        // also remove other edges, hence the membership check.
        foreach (IEdge edge in new System.Collections.Generic.List<IEdge>(graphStructure.GetAdjacentEdges((IPortOwner) node, EdgeDirections.All)))
        {
          if (!graphStructure.Contains(edge))
            continue;
          // The public Remove is used, so each edge records its own undo unit and cleans up its
          // ports, including ports on this node when AutoCleanup is on.
          Remove(edge);
        }
        graphStructure.RemoveNode(node);
        OnNodeRemoved(node);
        if (unit != null)
        {
          // Recorded after the edge units, so undo restores the node before the edges that were
          // attached to it.
          um.AddUnit(unit);
        }
      } else
      {
        throw new System.ArgumentException("Node not in this model!");
      }
    }

    // <summary>
    // Returns the factory for undo units, falling back to the default factory.
    // </summary>
    private IUndoUnitFactory GetUndoUnitFactory()
    {
      // A factory found through Lookup takes precedence. The built-in factory is only the
      // fallback.
      IUndoUnitFactory um = Lookup(typeof(IUndoUnitFactory)) as IUndoUnitFactory;
      return um ?? undoUnitFactory;
    }

    // <summary>
    // Removes the given node (including notifications).
    // </summary>
    private void RemoveNodeCore(INode node)
    {
      // Used by undo units. It removes only the node itself and expects its edges to be gone
      // already.
      OnRemovingNode(node);
      graphStructure.RemoveNode(node);
      OnNodeRemoved(node);
    }

    // <summary>
    // Removes the given edge from the graph and cleans up its unused ports.
    // </summary>
    public virtual void Remove(IEdge edge)
    {
      if (graphStructure.Contains(edge))
      {
        // The ports are captured first, because removing the edge detaches it from them.
        IPort sourcePort = edge.SourcePort, targetPort = edge.TargetPort;
        // Edges that carry edges on their own ports need the tree removal, which moves those edges
        // to a survivor instead of leaving them dangling.
        if (GraphExtensions.GetDegree((IGraph)this, (IPortOwner) edge) > 0)
        {
          this.RemoveEdgeKeepingPorts(edge, null);
        } else
        {
          RemoveEdgeWithUndo(edge);
        }
        // A self-loop on one port is cleaned up only once. A second CleanupPort would find the
        // port already removed and do nothing, but one call suffices.
        if (sourcePort != targetPort)
        {
          this.CleanupPort(sourcePort);
          this.CleanupPort(targetPort);
        } else
        {
          this.CleanupPort(sourcePort);
        }
      } else
      {
        throw new System.ArgumentException("Edge not in this graph!");
      }
    }

    // <summary>
    // Removes an edge that has edges connected to its own ports. Those edges are moved
    // to a surviving port at a node; if there is none, an invisible helper node is created.
    // Returns the surviving port if it is still in use at such a helper node.
    // </summary>
    private IPort RemoveEdgeKeepingPorts(IEdge edge, [zaldaNia.Support.Annotations.CanBeNull] IPort port)
    {
      // A survivor is needed to move attached edges to. Node ports are preferred: the given port,
      // then the source port, then the target port.
      IPort sourcePort = edge.SourcePort, targetPort = edge.TargetPort;
      IPort survivor = null;

      if (port != null && port.Owner is INode)
        survivor = port;
      else if (sourcePort.Owner is INode)
        survivor = sourcePort;
      else if (targetPort.Owner is INode)
        survivor = targetPort;

      // The tree removal may replace the survivor, for example with a helper node port.
      survivor = this.RemoveEdgeTree(edge, survivor, port);

      // When the survivor belongs to a helper node, that node stays only as long as edges still
      // end at it. A helper node that is no longer used is removed together with its port.
      if (survivor != null && survivor.Owner.Tag == AutoCreatedTag)
      {
        // Still in use, so the survivor is returned. The caller is expected to remove the helper
        // node once its own work is done.
        if (GraphExtensions.GetDegree((IGraph)this, survivor) != 0)
          return survivor;

        INode owner = (INode) survivor.Owner;
        this.Remove(survivor);
        this.Remove(owner);
        return null;
      }

      // Only when no port was given is the survivor cleaned up here. A given port is being removed
      // by the caller anyway.
      if (survivor != null && port == null)
      {
        this.CleanupPort(survivor);
      }
      return null;
    }

    // <summary>
    // Removes the given port if it is unused and the defaults ask for automatic cleanup.
    // </summary>
    private void CleanupPort(IPort port)
    {
      if (graphStructure.Contains(port))
      {
        // Cleanup is only done when the defaults of the owner kind allow it.
        bool a = GetPortDefaults(port).AutoCleanup;

        if (a)
        {
          // Removal happens only for a port without any edge. Ports that still carry edges are
          // always kept.
          if (graphStructure.GetAdjacentEdges(port, EdgeDirections.All).Count == 0)
          {
            Remove(port);
          }
        }
      }
    }

    // <summary>
    // Removes the given edge and cleans up its ports unless they are the given port.
    // </summary>
    private void RemoveEdgeAndCleanup(IEdge edge, IPort port, [zaldaNia.Support.Annotations.CanBeNull] IPort updatedPort)
    {
      // An edge that owns the port currently being removed is left for that caller, which removes
      // or reconnects it.
      if (updatedPort != null && updatedPort.Owner == edge)
      {
        return;
      }
      IPort sourcePort = edge.SourcePort;
      IPort targetPort = edge.TargetPort;
      RemoveEdgeWithUndo(edge);
      // Ports are not cleaned up while a port is being removed. The given survivor port is always
      // kept.
      if (updatedPort == null)
      {
        if (sourcePort != port)
        {
          this.CleanupPort(sourcePort);
        }
        // Self-loops are cleaned up only once.
        if (sourcePort != targetPort && targetPort != port)
        {
          this.CleanupPort(targetPort);
        }
      }
    }

    // <summary>
    // Removes the given edge and all edges that are attached to its ports, moving
    // still connected edges to the surviving port.
    // </summary>
    private IPort RemoveEdgeTree(IEdge edge, IPort survivor, [zaldaNia.Support.Annotations.CanBeNull] IPort updatedPort)
    {
      // Depth-first walk with an explicit stack. The last element is always the edge currently
      // being handled.
      System.Collections.Generic.List<IEdge> edges = new System.Collections.Generic.List<IEdge>();
      edges.Add(edge);
      // Edges on the current path are marked, so cycles through edges attached to each other are
      // not followed again.
      zaldaNia.Support.HashSet<IEdge> recursed = new zaldaNia.Support.HashSet<IEdge>();
      recursed.Add(edge);

      while (edges.Count != 0)
      {
        IEdge e = edges[edges.Count - 1];
        // The edge may have been removed while a deeper edge was handled, so it is dropped from
        // the stack.
        if (!graphStructure.Contains(e))
        {
          edges.RemoveAt(edges.Count - 1);
          recursed.Remove(e);
          continue;
        }
        // An edge without ports of its own cannot carry other edges and is removed directly.
        if (e.Ports.Count == 0)
        {
          RemoveEdgeAndCleanup(e, survivor, updatedPort);
          edges.RemoveAt(edges.Count - 1);
          recursed.Remove(e);
          continue;
        }

        // Edges that end at ports of this edge. They must be handled before this edge can go.
        zaldaNia.Canvas.Model.IListEnumerable<IEdge> adjc = graphStructure.GetAdjacentEdges((IPortOwner) e, EdgeDirections.All);
        if (adjc.Count == 0)
        {
          RemoveEdgeAndCleanup(e, survivor, updatedPort);
          edges.RemoveAt(edges.Count - 1);
          recursed.Remove(e);
          continue;
        }

        bool descended = false;
        // The adjacency is copied because the loop body changes the stack while the structure may
        // change underneath.
        foreach (IEdge nue in new System.Collections.Generic.List<IEdge>(adjc))
        {
          if (!graphStructure.Contains(nue))
            continue;
          if (recursed.Contains(nue))
            continue;
          recursed.Add(nue);
          edges.Add(nue);
          descended = true;
          // The first node port found at a child edge becomes the survivor, but only if none has
          // been chosen yet.
          if (survivor != null)
            continue;
          if (nue.SourcePort.Owner is INode)
          {
            survivor = nue.SourcePort;
          } else if (nue.TargetPort.Owner is INode)
          {
            survivor = nue.TargetPort;
          }
        }
        // When children were pushed, they are handled first. This edge is visited again once they
        // have been popped.
        if (descended)
          continue;

        // No node port is reachable, so a 1x1 helper node at the origin with an invisible style
        // and a centered port is created. The tag marks it for later removal.
        if (survivor == null)
        {
          survivor = AddPort(CreateNode(new zaldaNia.Canvas.Geometry.Structs.RectD(0d, 0d, 1d, 1d), zaldaNia.jalsaTro.UI.Drawing.Common.VoidNodeStyle.Instance, AutoCreatedTag),
                zaldaNia.jalsaTro.UI.PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored,
                zaldaNia.jalsaTro.UI.Drawing.Common.VoidPortStyle.Instance,
                AutoCreatedTag);
        }
        // The edge is moved to the survivor at both ends. Old ports are cleaned up only when no
        // outer port removal is in progress.
        this.ReconnectEdgeInternal(e, survivor, survivor, updatedPort == null);
        // After reconnection, the edge's remaining attached edges are handled by recursion. The
        // survivor returned by that call carries on.
        survivor = this.RemoveEdgeTree(e, survivor, updatedPort);
        edges.RemoveAt(edges.Count - 1);
        recursed.Remove(e);
      }
      return survivor;
    }

    // <summary>
    // Removes the given edge and records the removal for undo.
    // </summary>
    private void RemoveEdgeWithUndo(IEdge edge)
    {
      zaldaNia.Support.IUndoManager um = GetUndoManager();
      if (um != null)
      {
        // The unit is created before removal so that it reads the edge's ports and style while
        // they are still set.
        zaldaNia.Support.IUndoUnit unit = this.GetUndoUnitFactory().RemoveEdgeUndoUnit(edge);
        this.RemoveEdgeCore(edge);
        um.AddUnit(unit);
      } else
      {
        this.RemoveEdgeCore(edge);
      }
    }

    // <summary>
    // Removes the given edge (including notifications).
    // </summary>
    private void RemoveEdgeCore(IEdge edge)
    {
      OnRemovingEdge(edge);
      // The ports are read after the removing callback, so the removed event reports the ends the
      // edge had at the moment of removal.
      IPort sourcePort = edge.SourcePort;
      IPort targetPort = edge.TargetPort;
      graphStructure.RemoveEdge(edge);
      OnEdgeRemoved(edge, sourcePort, targetPort);
    }

    // <summary>
    // This event is fired after a new node is added.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeCreated;

    // <summary>
    // This event is fired after a node is removed.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeRemoved;

    // <summary>
    // This event is fired after a node is changed.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<INode> NodeChanged;

    // <summary>
    // This event is fired after a new edge is added.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeCreated;

    // <summary>
    // This event is fired after an edge is removed.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeRemoved;

    // <summary>
    // This event is fired after an edge is changed.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<IEdge> EdgeChanged;

    // <summary>
    // This event is fired after a new bend is added.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendAdded;

    // <summary>
    // This event is fired after a bend is removed.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendRemoved;

    // <summary>
    // This event is fired after a bend is changed.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<IBend> BendChanged;

    // <summary>
    // This event is fired after a new label is added.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelAdded;

    // <summary>
    // This event is fired after a label is removed.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelRemoved;

    // <summary>
    // This event is fired after a label is changed.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<ILabel> LabelChanged;

    // <summary>
    // This event is fired after a new port is added.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortAdded;

    // <summary>
    // This event is fired after a port is removed.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortRemoved;

    // <summary>
    // This event is fired after a port is changed.
    // </summary>
    public event zaldaNia.Canvas.Model.SelectionChangedHandler<IPort> PortChanged;

    // <summary>
    // This event is fired if the displays need to be refreshed completely.
    // </summary>
    public event System.EventHandler DisplaysInvalidated;

    // <summary>
    // Callback that is invoked before a node is removed.
    // </summary>
    protected virtual void OnRemovingNode(INode node)
    {
    }

    // <summary>
    // Callback that is invoked before an edge is removed.
    // </summary>
    protected virtual void OnRemovingEdge(IEdge edge)
    {
    }

    // <summary>
    // Raises the node removed notifications.
    // </summary>
    protected virtual void OnNodeRemoved(INode node)
    {
      // Owner removal is announced to the port and label views before the node view, so their
      // views drop the node's items before node listeners run.
      nodePorts.OnOwnerRemoved(node);
      nodeLabels.OnOwnerRemoved(node);
      zaldaNia.Canvas.Model.ItemEventArgs<INode> v = new zaldaNia.Canvas.Model.ItemEventArgs<INode>(node);
      // The same event args instance is passed to the view and the graph event.
      nodes.OnItemRemoved(v);
      if (NodeRemoved != null)
      {
        NodeRemoved.Invoke(this, v);
      }
    }

    // <summary>
    // Raises the edge removed notifications.
    // </summary>
    protected virtual void OnEdgeRemoved(IEdge edge, IPort oldSource, IPort oldTarget)
    {
      // Ports, labels and bends of the edge are dropped from their views before the edge removal
      // is announced.
      edgePorts.OnOwnerRemoved(edge);
      edgeLabels.OnOwnerRemoved(edge);
      bends.OnOwnerRemoved(edge);
      EdgeEventArgs delta = new EdgeEventArgs(edge, oldSource, oldTarget);
      edges.OnItemRemoved(delta);
      if (EdgeRemoved != null)
      {
        EdgeRemoved.Invoke(this, delta);
      }
    }

    // <summary>
    // Raises the node created notifications.
    // </summary>
    protected virtual void OnNodeCreated(INode node)
    {
      // The node is announced to the node view first, then its labels and ports become visible
      // through their views.
      nodes.OnItemAdded(node);
      nodeLabels.OnOwnerAdded(node);
      nodePorts.OnOwnerAdded(node);
      if (NodeCreated != null)
      {
        NodeCreated.Invoke(this, new zaldaNia.Canvas.Model.ItemEventArgs<INode>(node));
      }
    }

    // <summary>
    // Raises the edge created notifications.
    // </summary>
    protected virtual void OnEdgeCreated(IEdge edge)
    {
      edges.OnItemAdded(edge);
      bends.OnOwnerAdded(edge);
      edgeLabels.OnOwnerAdded(edge);
      edgePorts.OnOwnerAdded(edge);
      if (EdgeCreated != null)
      {
        EdgeCreated.Invoke(this, new zaldaNia.Canvas.Model.ItemEventArgs<IEdge>(edge));
      }
    }

    // <summary>
    // Returns an implementation of the given type for this graph, or null.
    // </summary>
    public virtual object Lookup(System.Type type)
    {
      if (lookupOverride != null)
      {
        // An override replaces the whole chain, including InnerLookup and all added links.
        return lookupOverride.Lookup(type);
      }
      return lookupChain.Lookup(this, type);
    }

    // <summary>
    // Answers lookup queries for the graph itself, its structure, tags and undo support.
    // </summary>
    protected virtual object InnerLookup(System.Type type)
    {
      // Checked in order. A type implemented by both the graph and the structure resolves to the
      // graph.
      if (type.IsInstanceOfType(this))
      {
        return this;
      }
      if (type.IsInstanceOfType(graphStructure))
      {
        return graphStructure;
      }
      if (type == typeof(ITagRegistry))
      {
        return this.Tags;
      }
      if (type == typeof(zaldaNia.Support.UndoEngine))
      {
        // Both undo entries are null while undo is disabled.
        return undoEngine;
      }
      if (type == typeof(zaldaNia.Support.IUndoManager))
      {
        return undoManager;
      }
      if (type == typeof(IUndoUnitFactory))
      {
        return undoUnitFactory;
      }
      if (type == typeof(zaldaNia.Support.LookupChain))
      {
        return lookupChain;
      }
      if (type == typeof(GroupBoundsModel)) return boundsReporter;
      if (type == typeof(TagChangeReporter)) return tagReporter;
      if (type == typeof(LabelTextChangeReporter)) return labelTextReporter;
      if (type == typeof(BendLocationChangeReporter)) return bendLocationReporter;
      if (type == typeof(LabelSizeChangeReporter)) return labelSizeReporter;
      if (type == typeof(PortLocationChangeReporter)) return portLocationReporter;
      return null;
    }

    // <summary>
    // Returns a string representation of this graph with up to 30 nodes and edges.
    // </summary>
    public override string ToString()
    {
      // At most 30 nodes and 30 edges are listed. The capacity is only an estimate: with 30 nodes
      // and 5 edges, it is 30 * 20 + 5 * 20 = 700 characters.
      int nCount = System.Math.Min(30, Nodes.Count);
      int eCount = System.Math.Min(30, Edges.Count);
      System.Text.StringBuilder buf = new System.Text.StringBuilder("DefaultGraph[",
          nCount * 20 + eCount * 20);
      buf.Append("N: ");
      buf.Append(Nodes.Count);
      buf.Append(", E: ");
      buf.Append(Edges.Count);
      buf.Append(", Nodes: [");
      int count = 0;
      foreach (INode node in Nodes)
      {
        count++;
        // The item past the limit is replaced by an ellipsis and the loop stops.
        if (count > nCount)
        {
          buf.Append("...");
          break;
        }
        buf.Append(node);
        buf.Append(", ");
      }
      buf.Append("], Edges: [");
      count = 0;
      foreach (IEdge edge in Edges)
      {
        count++;
        if (count > eCount)
        {
          buf.Append("...");
          break;
        }
        buf.Append(edge);
        buf.Append(", ");
      }
      buf.Append("] ]");
      return buf.ToString();
    }

    // <summary>
    // Undo engine that refreshes the displays after undo and redo.
    // </summary>
    private sealed class GraphUndoEngine : zaldaNia.Support.UndoEngine
    {
      private readonly DefaultGraph graph;

      public GraphUndoEngine(DefaultGraph graph)
      {
        this.graph = graph;
      }

      public override void Undo()
      {
        // The display refresh follows after each replayed step, because the units change the model
        // through core methods without refreshing.
        base.Undo();
        this.graph.RefreshDisplays();
      }

      public override void Redo()
      {
        base.Redo();
        this.graph.RefreshDisplays();
      }
    }

    // <summary>
    // A chain link that lets lookup decorations for the graph type go to the graph's own chain.
    // </summary>
    private sealed class LookupRegistryChainLink : zaldaNia.Support.IChainedLookup, zaldaNia.Support.ILookupRegistry
    {
      private readonly DefaultGraph graph;
      // the next link in the chain
      private zaldaNia.Support.ITypeLookup next;
      // the registry found further down the chain
      private zaldaNia.Support.ILookupRegistry registry;

      public LookupRegistryChainLink(DefaultGraph graph)
      {
        this.graph = graph;
      }

      public void SetNext(zaldaNia.Support.ITypeLookup next)
      {
        this.next = next;
      }

      /// <summary>
      /// The rest of the chain is always queried first. Only a request for ILookupRegistry is
      /// answered by this link, after it has stored the registry found further down.
      /// </summary>
      public object Lookup(object item, System.Type type)
      {
        object lookup = next.Lookup(item, type);
        if (type == typeof(zaldaNia.Support.ILookupRegistry))
        {
          registry = lookup as zaldaNia.Support.ILookupRegistry;
          return this;
        } else
        {
          return lookup;
        }
      }

      public bool HasLookup(System.Type t)
      {
        // IGraph is always decoratable, because those decorations go to the graph's own
        // chain.
        if (t == typeof(IGraph))
        {
          return true;
        } else
        {
          // The registry is only known after a lookup for ILookupRegistry has passed this link.
          // Before that, no other type is reported as decoratable.
          if (registry == null)
          {
            return false;
          } else
          {
            return registry.HasLookup(t);
          }
        }
      }

      public void RegisterLookup(System.Type t, zaldaNia.Support.IChainedLookup lookup)
      {
        if (t == typeof(IGraph))
        {
          graph.AddLookup(lookup);
        } else
        {
          // Without a registry further down, only IGraph can be decorated. Other types are
          // rejected.
          if (registry == null)
          {
            throw new System.ArgumentException("Cannot decorate type " + t);
          } else
          {
            registry.RegisterLookup(t, lookup);
          }
        }
      }

      public void UnregisterLookup(System.Type t, zaldaNia.Support.IChainedLookup lookup)
      {
        if (t == typeof(IGraph))
        {
          graph.RemoveLookup(lookup);
        } else
        {
          // Unregistering without a registry is silently ignored, unlike registering.
          if (registry != null)
          {
            registry.UnregisterLookup(t, lookup);
          }
        }
      }
    }

    // <summary>
    // A read-only collection view on a collection of the graph structure that raises item events.
    // </summary>
    private class CollectionView<T0, T1> : zaldaNia.Canvas.Model.IObservableCollection<T0> where T1 : T0
    {
      // the viewed collection
      private readonly System.Collections.Generic.ICollection<T1> items;

      public CollectionView(System.Collections.Generic.ICollection<T1> items)
      {
        this.items = items;
      }

      public event zaldaNia.Canvas.Model.SelectionChangedHandler<T0> ItemAdded;

      public event zaldaNia.Canvas.Model.SelectionChangedHandler<T0> ItemRemoved;

      public event zaldaNia.Canvas.Model.SelectionChangedHandler<T0> ItemChanged;

      public void Add(T0 item)
      {
        throw new System.NotSupportedException();
      }

      public void Clear()
      {
        throw new System.NotSupportedException();
      }

      public bool Contains(T0 item)
      {
        // The type test guards the cast, so items of another T0 subtype simply report false.
        return item is T1 && items.Contains((T1)(object)item);
      }

      public void CopyTo(T0[] array, int arrayIndex)
      {
        // Requires room for every item after arrayIndex. For example, 3 items at index 2 need a
        // length of at least 5.
        if (array.Length < arrayIndex + items.Count)
          throw new System.ArgumentException("Array to small!");

        foreach (T1 item in items)
        {
          array[arrayIndex++] = item;
        }
      }

      public bool Remove(T0 item)
      {
        throw new System.NotSupportedException();
      }

      public int Count
      {
        get
        {
          return items.Count;
        }
      }

      public bool IsReadOnly
      {
        get
        {
          return true;
        }
      }

      public System.Collections.Generic.IEnumerator<T0> GetEnumerator()
      {
        // Items are cast while enumerating, so no copy of the collection is made.
        return new zaldaNia.Support.CastingEnumerator<T1, T0>(items.GetEnumerator());
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
        return new zaldaNia.Support.CastingEnumerator<T1, T0>(items.GetEnumerator());
      }

      // <summary>
      // Raises the ItemAdded event.
      // </summary>
      internal void OnItemAdded(T0 item)
      {
        if (ItemAdded != null)
        {
          ItemAdded.Invoke(this, new zaldaNia.Canvas.Model.ItemEventArgs<T0>(item));
        }
      }

      // <summary>
      // Raises the ItemRemoved event.
      // </summary>
      internal void OnItemRemoved(zaldaNia.Canvas.Model.ItemEventArgs<T0> args)
      {
        if (ItemRemoved != null)
        {
          ItemRemoved.Invoke(this, args);
        }
      }

      // <summary>
      // Raises the ItemChanged event.
      // </summary>
      internal void OnItemChanged(T0 item)
      {
        if (ItemChanged != null)
        {
          ItemChanged.Invoke(this, new zaldaNia.Canvas.Model.ItemEventArgs<T0>(item));
        }
      }
    }

    // <summary>
    // Undo unit for the creation of a node.
    // </summary>
    private class CreateNodeUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly INode node;
      private zaldaNia.jalsaTro.UI.Drawing.INodeStyle style;

      public CreateNodeUnit(DefaultGraph graph, INode node) : base(ResourceStrings.GetString("CreateNode.UndoName"), ResourceStrings.GetString("CreateNode.RedoName"))
      {
        this.graph = graph;
        this.node = node;
      }

      protected override void UndoCore()
      {
        // The style is captured at undo time, so redo restores the style the node had when it was
        // undone.
        this.style = this.node.Style;
        this.graph.RemoveNodeCore(this.node);
      }

      protected override void RedoCore()
      {
        this.graph.RestoreNode(this.node, this.style);
      }
    }

    // <summary>
    // Undo unit for reconnecting an edge to other ports.
    // </summary>
    private class SetPortsUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly IEdge edge;
      private readonly IPort oldSourcePort;
      private readonly IPort oldTargetPort;
      private IPort newSourcePort;
      private IPort newTargetPort;

      public SetPortsUnit(DefaultGraph graph, IEdge edge, IPort oldSourcePort, IPort oldTargetPort) : base(ResourceStrings.GetString("SetPorts.UndoName"), ResourceStrings.GetString("SetPorts.RedoName"))
      {
        this.graph = graph;
        this.edge = edge;
        this.oldSourcePort = oldSourcePort;
        this.oldTargetPort = oldTargetPort;
      }

      protected override void UndoCore()
      {
        // The new ports are captured at undo time, so redo reconnects to the ports the edge had
        // just before undo.
        this.newSourcePort = this.edge.SourcePort;
        this.newTargetPort = this.edge.TargetPort;
        this.graph.SetEdgePorts(this.edge, this.oldSourcePort, this.oldTargetPort);
      }

      protected override void RedoCore()
      {
        this.graph.SetEdgePorts(this.edge, this.newSourcePort, this.newTargetPort);
      }
    }

    // <summary>
    // Undo unit for the creation of an edge.
    // </summary>
    private class CreateEdgeUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly IEdge edge;
      private zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style;
      private IPort sourcePort;
      private IPort targetPort;

      public CreateEdgeUnit(DefaultGraph graph, IEdge edge) : base(ResourceStrings.GetString("CreateEdge.UndoName"), ResourceStrings.GetString("CreateEdge.RedoName"))
      {
        this.graph = graph;
        this.edge = edge;
      }

      protected override void UndoCore()
      {
        // Style and ports are captured at undo time, because creation may have been followed by
        // changes merged into the same step.
        this.style = this.edge.Style;
        this.sourcePort = this.edge.SourcePort;
        this.targetPort = this.edge.TargetPort;
        this.graph.RemoveEdgeCore(this.edge);
      }

      protected override void RedoCore()
      {
        this.graph.RestoreEdge(this.edge, this.sourcePort, this.targetPort, this.style);
      }
    }

    // <summary>
    // Undo unit for a node style change.
    // </summary>
    private class SetNodeStyleUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly INode node;
      private readonly zaldaNia.jalsaTro.UI.Drawing.INodeStyle oldStyle;
      private zaldaNia.jalsaTro.UI.Drawing.INodeStyle newStyle;

      public SetNodeStyleUnit(DefaultGraph graph, INode node, zaldaNia.jalsaTro.UI.Drawing.INodeStyle oldStyle) : base(ResourceStrings.GetString("SetNodeStyle.UndoName"), ResourceStrings.GetString("SetNodeStyle.RedoName"))
      {
        this.graph = graph;
        this.node = node;
        this.oldStyle = oldStyle;
      }

      protected override void UndoCore()
      {
        // Captured at undo time, so redo reapplies the style that was current before undo.
        this.newStyle = this.node.Style;
        this.graph.SetStyle(this.node, this.oldStyle);
      }

      protected override void RedoCore()
      {
        this.graph.SetStyle(this.node, this.newStyle);
      }
    }

    // <summary>
    // Undo unit for a label style change.
    // </summary>
    private class SetLabelStyleUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly ILabel label;
      private readonly zaldaNia.jalsaTro.UI.Drawing.ILabelStyle oldStyle;
      private zaldaNia.jalsaTro.UI.Drawing.ILabelStyle newStyle;

      public SetLabelStyleUnit(DefaultGraph graph, ILabel label, zaldaNia.jalsaTro.UI.Drawing.ILabelStyle oldStyle) : base(ResourceStrings.GetString("SetLabelStyle.UndoName"), ResourceStrings.GetString("SetLabelStyle.RedoName"))
      {
        this.graph = graph;
        this.label = label;
        this.oldStyle = oldStyle;
      }

      protected override void UndoCore()
      {
        this.newStyle = this.label.Style;
        this.graph.SetStyle(this.label, this.oldStyle);
      }

      protected override void RedoCore()
      {
        this.graph.SetStyle(this.label, this.newStyle);
      }
    }

    // <summary>
    // Undo unit for an edge style change.
    // </summary>
    private class SetEdgeStyleUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly IEdge edge;
      private readonly zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle oldStyle;
      private zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle newStyle;

      public SetEdgeStyleUnit(DefaultGraph graph, IEdge edge, zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle oldStyle) : base(ResourceStrings.GetString("SetEdgeStyle.UndoName"), ResourceStrings.GetString("SetEdgeStyle.RedoName"))
      {
        this.graph = graph;
        this.edge = edge;
        this.oldStyle = oldStyle;
      }

      protected override void UndoCore()
      {
        this.newStyle = this.edge.Style;
        this.graph.SetStyle(this.edge, this.oldStyle);
      }

      protected override void RedoCore()
      {
        this.graph.SetStyle(this.edge, this.newStyle);
      }
    }

    // <summary>
    // Undo unit for a port style change.
    // </summary>
    private class SetPortStyleUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly IPort port;
      private readonly zaldaNia.jalsaTro.UI.Drawing.IPortStyle oldStyle;
      private zaldaNia.jalsaTro.UI.Drawing.IPortStyle newStyle;

      public SetPortStyleUnit(DefaultGraph graph, IPort port, zaldaNia.jalsaTro.UI.Drawing.IPortStyle oldStyle) : base(ResourceStrings.GetString("SetPortStyle.UndoName"), ResourceStrings.GetString("SetPortStyle.RedoName"))
      {
        this.graph = graph;
        this.port = port;
        this.oldStyle = oldStyle;
      }

      protected override void UndoCore()
      {
        // The core method is used so that replaying records no further unit.
        this.newStyle = this.port.Style;
        this.graph.SetPortStyleCore(this.port, this.oldStyle);
      }

      protected override void RedoCore()
      {
        this.graph.SetPortStyleCore(this.port, this.newStyle);
      }
    }

    // <summary>
    // Undo unit for the addition of a bend.
    // </summary>
    private class AddBendUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly IBend bend;
      private IEdge edge;
      private zaldaNia.Canvas.Geometry.Structs.PointD location;
      private readonly int index;

      public AddBendUnit(DefaultGraph graph, IBend bend, int index) : base(ResourceStrings.GetString("AddBend.UndoName"), ResourceStrings.GetString("AddBend.RedoName"))
      {
        this.graph = graph;
        this.bend = bend;
        this.index = index;
      }

      protected override void UndoCore()
      {
        // Owner and location are read before removal, because the bend has neither afterwards. The
        // index stays the one requested at creation.
        this.edge = this.bend.Owner;
        this.location = zaldaNia.Support.Extensions.PointExtensions.ToPointD(this.bend.Location);
        this.graph.RemoveBendCore(this.bend);
      }

      protected override void RedoCore()
      {
        this.graph.RestoreBend(this.bend, this.edge, this.index, this.location);
      }
    }

    // <summary>
    // Undo unit for the removal of a bend.
    // </summary>
    private class RemoveBendUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly IBend bend;
      private readonly IEdge edge;
      private zaldaNia.Canvas.Geometry.Structs.PointD location;
      private readonly int index;

      public RemoveBendUnit(DefaultGraph graph, IBend bend) : base(ResourceStrings.GetString("RemoveBend.UndoName"), ResourceStrings.GetString("RemoveBend.RedoName"))
      {
        this.graph = graph;
        this.bend = bend;
        this.edge = bend.Owner;
        // The index is counted by walking the edge's bends until this bend is found. If it is
        // missing, the index equals the bend count.
        this.index = 0;
        foreach (IBend b in this.edge.Bends)
        {
          if (b == bend)
            break;

          this.index++;
        }
        this.location = zaldaNia.Support.Extensions.PointExtensions.ToPointD(bend.Location);
      }

      protected override void UndoCore()
      {
        this.graph.RestoreBend(this.bend, this.edge, this.index, this.location);
      }

      protected override void RedoCore()
      {
        // The location is refreshed on redo, so a later undo restores the point the bend had just
        // before removal.
        this.location = zaldaNia.Support.Extensions.PointExtensions.ToPointD(this.bend.Location);
        this.graph.RemoveBendCore(this.bend);
      }
    }

    // <summary>
    // Undo unit for a change of the port location parameter.
    // </summary>
    private sealed class SetPortLocationParameterUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly IPort port;
      private IPortLocationModelParameter parameter;

      internal SetPortLocationParameterUnit(DefaultGraph graph, IPort port, IPortLocationModelParameter parameter) : base(ResourceStrings.GetString("SetPortLocationParameter.UndoName"), ResourceStrings.GetString("SetPortLocationParameter.RedoName"))
      {
        this.graph = graph;
        this.port = port;
        this.parameter = parameter;
      }

      protected override void UndoCore()
      {
        // Undo and redo are the same swap: the stored parameter is applied and the current one is
        // kept for the reverse step.
        IPortLocationModelParameter hold = this.parameter;
        this.parameter = this.port.LocationModelParameter;
        this.graph.SetPortLocationParameterCore(this.port, hold);
      }

      protected override void RedoCore()
      {
        IPortLocationModelParameter hold = this.parameter;
        this.parameter = this.port.LocationModelParameter;
        this.graph.SetPortLocationParameterCore(this.port, hold);
      }

      public override bool TryMerge(zaldaNia.Support.IUndoUnit unit)
      {
        DefaultGraph.SetPortLocationParameterUnit change = unit as DefaultGraph.SetPortLocationParameterUnit;
        if (change != null)
        {
          // A later change of the same port replaces this unit.
          if (change.port == this.port)
          {
            return true;
          }
        }
        return false;
      }

      public override bool TryAbsorb(zaldaNia.Support.IUndoUnit unit)
      {
        DefaultGraph.SetPortLocationParameterUnit change = unit as DefaultGraph.SetPortLocationParameterUnit;
        if (change != null)
        {
          if (change.port == this.port)
          {
            // When absorbing, the parameter from the other unit is kept, so one undo step covers
            // both changes.
            this.parameter = change.parameter;
            return true;
          }
        }
        return false;
      }
    }

    // <summary>
    // Undo unit for the addition of a port.
    // </summary>
    private class AddPortUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly IPort port;
      private zaldaNia.jalsaTro.UI.Drawing.IPortStyle style;
      private IPortOwner owner;
      private IPortLocationModelParameter parameter;

      public AddPortUnit(DefaultGraph graph, IPort port) : base(ResourceStrings.GetString("AddPort.UndoName"), ResourceStrings.GetString("AddPort.RedoName"))
      {
        this.graph = graph;
        this.port = port;
      }

      protected override void UndoCore()
      {
        // Style, owner and parameter are read before the port is detached, because RestorePort
        // needs all three on redo.
        this.style = this.port.Style;
        this.owner = this.port.Owner;
        this.parameter = this.port.LocationModelParameter;
        this.graph.RemovePortCore(this.port);
      }

      protected override void RedoCore()
      {
        this.graph.RestorePort(this.port, this.owner, this.parameter, this.style);
      }
    }

    // <summary>
    // Undo unit for the removal of a port.
    // </summary>
    private class RemovePortUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private IPortOwner owner;
      private readonly IPort port;
      private IPortLocationModelParameter parameter;

      public RemovePortUnit(DefaultGraph graph, IPort port) : base(ResourceStrings.GetString("RemovePort.UndoName"), ResourceStrings.GetString("RemovePort.RedoName"))
      {
        this.graph = graph;
        this.port = port;
        // Owner and parameter are captured in the constructor, which runs before the port is
        // detached.
        this.owner = port.Owner;
        this.parameter = port.LocationModelParameter;
      }

      protected override void UndoCore()
      {
        // The style is still held by the port object, so it is read at undo time.
        this.graph.RestorePort(this.port, this.owner, this.parameter, this.port.Style);
      }

      protected override void RedoCore()
      {
        this.owner = this.port.Owner;
        this.parameter = this.port.LocationModelParameter;
        this.graph.RemovePortCore(this.port);
      }
    }

    // <summary>
    // Undo unit for the addition of a label.
    // </summary>
    private class AddLabelUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly ILabel label;
      private ILabelOwner owner;
      private zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style;
      private ILabelModelParameter parameter;

      public AddLabelUnit(DefaultGraph graph, ILabel label) : base(ResourceStrings.GetString("AddLabel.UndoName"), ResourceStrings.GetString("AddLabel.RedoName"))
      {
        this.graph = graph;
        this.label = label;
      }

      protected override void UndoCore()
      {
        // All placement data is read before detaching, because the label no longer has an owner
        // afterwards.
        this.owner = this.label.Owner;
        this.style = this.label.Style;
        this.parameter = this.label.LabelModelParameter;
        this.graph.RemoveLabelCore(this.label);
      }

      protected override void RedoCore()
      {
        // Redo dispatches on the recorded owner kind. Any other owner is ignored.
        if (this.owner is INode)
        {
          this.graph.RestoreNodeLabel(this.label, this.owner, this.style, this.parameter);
        } else
        {
          if (this.owner is IEdge)
          {
            this.graph.RestoreEdgeLabel(this.label, this.owner, this.style, this.parameter);
          }
        }
      }
    }

    // <summary>
    // Undo unit for a label text change.
    // </summary>
    private class SetLabelTextUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly ILabel label;
      private string oldText;
      private string newText;

      public SetLabelTextUnit(DefaultGraph graph, ILabel label, string oldText) : base(ResourceStrings.GetString("SetLabelText.UndoName"), ResourceStrings.GetString("SetLabelText.RedoName"))
      {
        this.graph = graph;
        this.label = label;
        this.oldText = oldText;
      }

      protected override void UndoCore()
      {
        this.newText = this.label.Text;
        this.graph.SetLabelTextCore(this.label, this.oldText);
      }

      protected override void RedoCore()
      {
        this.graph.SetLabelTextCore(this.label, this.newText);
      }

      public override bool TryMerge(zaldaNia.Support.IUndoUnit unit)
      {
        DefaultGraph.SetLabelTextUnit change = unit as DefaultGraph.SetLabelTextUnit;
        if (change != null)
        {
          // A later text change of the same label is merged: this unit takes over the newer text.
          if (change.label == this.label)
          {
            this.newText = change.newText;
            return true;
          }
        }
        return base.TryMerge(unit);
      }

      public override bool TryAbsorb(zaldaNia.Support.IUndoUnit unit)
      {
        DefaultGraph.SetLabelTextUnit change = unit as DefaultGraph.SetLabelTextUnit;
        if (change != null)
        {
          // When absorbing, the older original text is kept, so one undo step returns to the text
          // before both changes.
          if (change.label == this.label)
          {
            this.oldText = change.oldText;
            return true;
          }
        }
        return base.TryMerge(unit);
      }
    }

    // <summary>
    // Undo unit for the removal of a label.
    // </summary>
    private class RemoveLabelUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly ILabel label;
      private readonly ILabelOwner owner;
      private readonly zaldaNia.jalsaTro.UI.Drawing.ILabelStyle style;
      private readonly ILabelModelParameter parameter;

      public RemoveLabelUnit(DefaultGraph graph, ILabel label) : base(ResourceStrings.GetString("RemoveLabel.UndoName"), ResourceStrings.GetString("RemoveLabel.RedoName"))
      {
        this.graph = graph;
        this.label = label;
        // Captured in the constructor, which must run before the label is detached.
        this.style = label.Style;
        this.parameter = label.LabelModelParameter;
        this.owner = label.Owner;
      }

      protected override void UndoCore()
      {
        if (this.owner is INode)
        {
          this.graph.RestoreNodeLabel(this.label, this.owner, this.style, this.parameter);
        } else
        {
          if (this.owner is IEdge)
          {
            this.graph.RestoreEdgeLabel(this.label, this.owner, this.style, this.parameter);
          }
        }
      }

      protected override void RedoCore()
      {
        this.graph.RemoveLabelCore(this.label);
      }
    }

    // <summary>
    // Undo unit for a change of the preferred label size.
    // </summary>
    private class SetLabelPreferredSizeUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly ILabel label;
      private zaldaNia.Canvas.Geometry.Structs.SizeD size;

      public SetLabelPreferredSizeUnit(DefaultGraph graph, ILabel label, zaldaNia.Canvas.Geometry.Structs.SizeD size) : base(ResourceStrings.GetString("SetPreferredLabelSize.UndoName"), ResourceStrings.GetString("SetPreferredLabelSize.RedoName"))
      {
        this.graph = graph;
        this.label = label;
        this.size = size;
      }

      protected override void UndoCore()
      {
        zaldaNia.Canvas.Geometry.Structs.SizeD hold = this.size;
        // The stored size and the label's current size are swapped, so the same method serves for
        // undo and redo.
        this.size.Height = this.label.PreferredSize.Height;
        this.size.Width = this.label.PreferredSize.Width;
        // Writes through the core method, which raises no events and records no further unit.
        this.graph.SetLabelSizeCore(this.label, hold);
      }

      protected override void RedoCore()
      {
        this.UndoCore();
      }

      public override bool TryMerge(zaldaNia.Support.IUndoUnit unit)
      {
        DefaultGraph.SetLabelPreferredSizeUnit change = unit as DefaultGraph.SetLabelPreferredSizeUnit;
        if (change != null)
        {
          if (change.label == this.label)
          {
            return true;
          }
        }
        return base.TryMerge(unit);
      }

      public override bool TryAbsorb(zaldaNia.Support.IUndoUnit unit)
      {
        DefaultGraph.SetLabelPreferredSizeUnit change = unit as DefaultGraph.SetLabelPreferredSizeUnit;
        if (change != null)
        {
          if (change.label == this.label)
          {
            // When absorbing, the other unit's stored size is taken.
            this.size = change.size;
            return true;
          }
        }
        return base.TryMerge(unit);
      }
    }

    // <summary>
    // Undo unit for a change of the label model parameter.
    // </summary>
    private class SetLabelModelParameterUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly ILabel label;
      private ILabelModelParameter oldParameter;
      private ILabelModelParameter newParameter;

      public SetLabelModelParameterUnit(DefaultGraph graph, ILabel label, ILabelModelParameter oldParameter) : base(ResourceStrings.GetString("SetLabelModelParameter.UndoName"), ResourceStrings.GetString("SetLabelModelParameter.RedoName"))
      {
        this.graph = graph;
        this.label = label;
        this.oldParameter = oldParameter;
      }

      protected override void UndoCore()
      {
        this.newParameter = this.label.LabelModelParameter;
        this.graph.SetLabelModelParameterCore(this.label, this.oldParameter);
      }

      protected override void RedoCore()
      {
        this.graph.SetLabelModelParameterCore(this.label, this.newParameter);
      }

      public override bool TryMerge(zaldaNia.Support.IUndoUnit unit)
      {
        DefaultGraph.SetLabelModelParameterUnit change = unit as DefaultGraph.SetLabelModelParameterUnit;
        if (change != null)
        {
          if (change.label == this.label)
          {
            // A later parameter change of the same label is merged: this unit takes over the newer
            // parameter.
            this.newParameter = change.newParameter;
            return true;
          }
        }
        return base.TryMerge(unit);
      }

      public override bool TryAbsorb(zaldaNia.Support.IUndoUnit unit)
      {
        DefaultGraph.SetLabelModelParameterUnit change = unit as DefaultGraph.SetLabelModelParameterUnit;
        if (change != null)
        {
          if (change.label == this.label)
          {
            // When absorbing, the older original parameter is kept, so one undo step returns to
            // the parameter before both changes.
            this.oldParameter = change.oldParameter;
            return true;
          }
        }
        return base.TryMerge(unit);
      }
    }

    // <summary>
    // Default factory for the undo units of this graph.
    // </summary>
    private sealed class DefaultUndoUnitFactory : IUndoUnitFactory
    {
      private readonly DefaultGraph graph;

      public DefaultUndoUnitFactory(DefaultGraph graph)
      {
        this.graph = graph;
      }

      public zaldaNia.Support.IUndoUnit CreateNodeUndoUnit(INode node)
      {
        return new DefaultGraph.CreateNodeUnit(this.graph, node);
      }

      public zaldaNia.Support.IUndoUnit CreateEdgeUndoUnit(IEdge edge)
      {
        return new DefaultGraph.CreateEdgeUnit(this.graph, edge);
      }

      public zaldaNia.Support.IUndoUnit CreatePortUndoUnit(IPort port)
      {
        return new DefaultGraph.AddPortUnit(this.graph, port);
      }

      public zaldaNia.Support.IUndoUnit CreateLabelUndoUnit(ILabel label)
      {
        return new DefaultGraph.AddLabelUnit(this.graph, label);
      }

      public zaldaNia.Support.IUndoUnit AddBendUndoUnit(IBend bend, int index)
      {
        return new DefaultGraph.AddBendUnit(this.graph, bend, index);
      }

      public zaldaNia.Support.IUndoUnit RemoveNodeUndoUnit(INode node)
      {
        return new DefaultGraph.RemoveNodeUnit(this.graph, node);
      }

      public zaldaNia.Support.IUndoUnit RemoveEdgeUndoUnit(IEdge edge)
      {
        return new DefaultGraph.RemoveEdgeUnit(this.graph, edge);
      }

      public zaldaNia.Support.IUndoUnit RemoveBendUndoUnit(IBend bend)
      {
        return new DefaultGraph.RemoveBendUnit(this.graph, bend);
      }

      public zaldaNia.Support.IUndoUnit RemovePortUndoUnit(IPort port)
      {
        return new DefaultGraph.RemovePortUnit(this.graph, port);
      }

      public zaldaNia.Support.IUndoUnit RemoveLabelUndoUnit(ILabel label)
      {
        return new DefaultGraph.RemoveLabelUnit(this.graph, label);
      }

      public zaldaNia.Support.IUndoUnit ReconnectEdgeUndoUnit(IEdge edge, IPort oldSource, IPort oldTarget)
      {
        // Reconnection units are SetPortsUnit instances, which capture the new ports only when
        // undone.
        return new DefaultGraph.SetPortsUnit(this.graph, edge, oldSource, oldTarget);
      }
    }

    // <summary>
    // Undo unit for the removal of a node.
    // </summary>
    private class RemoveNodeUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly INode node;
      private zaldaNia.jalsaTro.UI.Drawing.INodeStyle style;

      public RemoveNodeUnit(DefaultGraph graph, INode node) : base(ResourceStrings.GetString("RemoveNode.UndoName"), ResourceStrings.GetString("RemoveNode.RedoName"))
      {
        this.graph = graph;
        this.node = node;
        // The style is captured in the constructor, which Remove(INode) calls before any change.
        this.style = node.Style;
      }

      protected override void UndoCore()
      {
        this.graph.RestoreNode(this.node, this.style);
      }

      protected override void RedoCore()
      {
        // The style is refreshed on redo, so a later undo restores the style the node had just
        // before removal.
        this.style = this.node.Style;
        this.graph.RemoveNodeCore(this.node);
      }
    }

    // <summary>
    // Undo unit for the removal of an edge.
    // </summary>
    private class RemoveEdgeUnit : zaldaNia.Support.UndoUnitBase
    {
      private readonly DefaultGraph graph;
      private readonly IEdge edge;
      private IPort sourcePort;
      private IPort targetPort;
      private zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle style;

      public RemoveEdgeUnit(DefaultGraph graph, IEdge edge) : base(ResourceStrings.GetString("RemoveEdge.UndoName"), ResourceStrings.GetString("RemoveEdge.RedoName"))
      {
        this.graph = graph;
        this.edge = edge;
        // Ports and style are read in the constructor, before RemoveEdgeCore detaches the edge.
        this.sourcePort = edge.SourcePort;
        this.targetPort = edge.TargetPort;
        this.style = edge.Style;
      }

      protected override void UndoCore()
      {
        this.graph.RestoreEdge(this.edge, this.sourcePort, this.targetPort, this.style);
      }

      protected override void RedoCore()
      {
        // Refreshed on redo for the same reason: a later undo restores the state just before
        // removal.
        this.sourcePort = this.edge.SourcePort;
        this.targetPort = this.edge.TargetPort;
        this.style = this.edge.Style;
        this.graph.RemoveEdgeCore(this.edge);
      }
    }

    // <summary>
    // A chain link that answers lookups with the graph's own implementations.
    // </summary>
    private class GraphLookupChainLink : zaldaNia.Support.IChainedLookup
    {
      private readonly DefaultGraph graph;

      public GraphLookupChainLink(DefaultGraph graph)
      {
        this.graph = graph;
      }

      /// <summary>
      /// This link is a terminal source. It never forwards, so the next link is not stored.
      /// </summary>
      public void SetNext(zaldaNia.Support.ITypeLookup next)
      {
      }

      public object Lookup(object item, System.Type type)
      {
        // Answers from the graph's InnerLookup regardless of the queried item.
        return this.graph.InnerLookup(type);
      }
    }
  }
}
