using System.Collections.Generic;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.PortLocationModels;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Default implementation of an <see cref="IGraphModel"/>.
  /// </summary>
  /// <remarks>
  /// This class creates and holds the structural elements of the graph, namely <see cref="INode">nodes</see>, <see cref="IEdge">edges</see>, as well as
  /// <see cref="ILabel">labels</see>, <see cref="IPort">ports</see>, and <see cref="IBend">bends</see>.
  /// </remarks>
  public class DefaultGraphStructure : IGraphModel
  {
    private readonly IObservableCollection<IEdge> edgesCollection;
    private readonly IObservableCollection<INode> nodesCollection;

    /// <summary>
    /// Creates a new instance of <see cref="DefaultGraphStructure"/>.
    /// </summary>
    public DefaultGraphStructure()
    {
      edgesCollection = new DefaultCollectionModel<IEdge>();
      nodesCollection = new DefaultCollectionModel<INode>();
    }

    #region create methods

    /// <summary>
    /// Creates a new node with its layout, ports and labels.
    /// </summary>
    protected virtual DefaultNode CreateNodeInstance()
    {
      // The node starts with empty port and label lists so it exists before its owned collections
      // do. The factories below receive the node itself as owner.
      var defaultNode = new DefaultNode(EmptyList<ILabel>.Instance, CreateNodeLayout(), EmptyList<IPort>.Instance);
      var ports = CreatePorts(defaultNode);
      defaultNode.Ports = ports;
      var labels = CreateLabels((INode) defaultNode);
      defaultNode.Labels = labels;
      return defaultNode;
    }

    /// <summary>
    /// Creates a node label collection whose contained labels are owned by the specified <paramref name="owner"/>.
    /// </summary>
    protected virtual IListEnumerable<ILabel> CreateLabels(INode owner)
    {
      return new LabelCollection();
    }

    /// <summary>
    /// Creates an edge label collection whose contained labels are owned by the specified <paramref name="owner"/>.
    /// </summary>
    protected virtual IListEnumerable<ILabel> CreateLabels(IEdge owner)
    {
      return new LabelCollection();
    }

    /// <summary>
    /// Creates a port collection owned by the specified <paramref name="owner"/>.
    /// </summary>
    protected virtual IListEnumerable<IPort> CreatePorts(INode owner)
    {
      return new NodePortCollection(owner);
    }

    /// <summary>
    /// Creates the initial layout of a new node.
    /// </summary>
    protected virtual IRectangle CreateNodeLayout()
    {
      // A new node gets a 30 by 30 box at the origin, covering 0..30 on both axes.
      return Rectangle.Create(0, 0, 30, 30);
    }

    /// <inheritdoc />
    public ICollection<INode> Nodes
    {
      get { return nodesCollection; }
    }

    /// <inheritdoc />
    public ICollection<IEdge> Edges
    {
      get { return edgesCollection; }
    }

    /// <inheritdoc/>
    public INode CreateNode()
    {
      return CreateNodeInstance();
    }

    /// <inheritdoc />
    public virtual void AddNode(INode node)
    {
      nodesCollection.Add(node);
    }

    /// <inheritdoc />
    public IEdge CreateEdge()
    {
      var edge = CreateEdgeInstance();
      // Bends and labels are attached after CreateEdgeInstance, so an override of that method sees
      // an edge without them.
      edge.Bends = CreateBends();
      edge.Labels = CreateLabels((IEdge) edge);
      return edge;
    }

    /// <summary>
    /// Creates an empty edge without source and target port.
    /// </summary>
    /// <remarks>
    /// This method is called from <see cref="CreateEdge()"/> before any bends and labels are being set.
    /// </remarks>
    protected virtual FoldedEdge CreateEdgeInstance()
    {
      // Ports stay null until AddEdge sets them. An edge that is created but not added has no
      // source or target.
      return new FoldedEdge(null, null);
    }

    /// <summary>
    /// Creates a bend collection.
    /// </summary>
    protected virtual IListEnumerable<IBend> CreateBends()
    {
      return new Bends();
    }

    /// <inheritdoc/>
    public void AddEdge(IEdge edge, IPort sourcePort, IPort targetPort)
    {
      // Only the concrete types made by this graph are accepted. Other implementations throw
      // InvalidCastException here, before any state is changed.
      var e = (FoldedEdge) edge;
      var s = (Port) sourcePort;
      var t = (Port) targetPort;
      e.SourcePort = s;
      e.TargetPort = t;
      // The ports are set before the edge is added, so ItemAdded listeners see a connected edge.
      edgesCollection.Add(edge);
    }

    /// <inheritdoc/>
    public void RemoveNode(INode node)
    {
      nodesCollection.Remove(node);
    }

    /// <inheritdoc/>
    public void RemoveEdge(IEdge edge)
    {
      edgesCollection.Remove(edge);
    }

    /// <inheritdoc/>
    public IListEnumerable<IEdge> GetAdjacentEdges(IPortOwner model, EdgeDirections adjacencyType)
    {
      // Each direction is tested as its own flag, so a value containing both flags matches edges
      // in either direction.
      var filterOutgoing = (adjacencyType & EdgeDirections.Outgoing) == EdgeDirections.Outgoing;
      var filterIncoming = (adjacencyType & EdgeDirections.Incoming) == EdgeDirections.Incoming;

      var list = new List<IEdge>();

      foreach (IEdge edge in edgesCollection)
      {
        // With the else branch, a self-loop that matches both directions is listed only once. Each
        // call scans every edge, so the cost grows with the total edge count.
        if (filterOutgoing && edge.SourcePort.Owner == model)
          list.Add(edge);
        else if (filterIncoming && edge.TargetPort.Owner == model)
        {
          list.Add(edge);
        }
      }
      return new WrappedListEnumerable<IEdge>(list);
    }

    /// <inheritdoc/>
    public IListEnumerable<IEdge> GetAdjacentEdges(IPort port, EdgeDirections adjacencyType)
    {
      var filterOutgoing = (adjacencyType & EdgeDirections.Outgoing) == EdgeDirections.Outgoing;
      var filterIncoming = (adjacencyType & EdgeDirections.Incoming) == EdgeDirections.Incoming;

      var list = new List<IEdge>();

      foreach (IEdge edge in edgesCollection)
      {
        if (filterOutgoing && edge.SourcePort == port)
          list.Add(edge);
        else if (filterIncoming && edge.TargetPort == port)
          list.Add(edge);
      }
      return new WrappedListEnumerable<IEdge>(list);
    }

    /// <inheritdoc/>
    public void SetStyle(INode node, INodeStyle style)
    {
      var n = (DefaultNode) node;
      n.Style = style;
    }

    /// <inheritdoc/>
    public void SetStyle(IPort port, IPortStyle style)
    {
      ((Port) port).Style = style;
    }

    /// <inheritdoc/>
    public void SetStyle(IEdge edge, IEdgeStyle style)
    {
      var e = (FoldedEdge) edge;
      e.Style = style;
    }

    /// <inheritdoc/>
    public void SetStyle(ILabel label, ILabelStyle style)
    {
      var l = (TextLabel) label;
      l.Style = style;
    }

    /// <inheritdoc/>
    public IPort CreatePort(IPortOwner owner)
    {
      return CreatePortInstance(owner);
    }

    /// <summary>
    /// Creates a <see cref="Port"/> instance that is owned by the specified <paramref name="owner"/>.
    /// </summary>
    protected virtual Port CreatePortInstance(IPortOwner owner)
    {
      // A new port is anchored at the origin until AddPort assigns the real parameter.
      return new Port(AnchoredPortLocationModel.Instance.CreateParameter(PointD.Origin), owner);
    }

    /// <inheritdoc/>
    public virtual void AddPort(IPortOwner portOwner, IPort port, IPortLocationModelParameter parameter)
    {
      // The port goes into the owner's collection before its Owner is set. The owner's Ports must
      // be a NodePortCollection or the cast throws.
      var defaultPort = (Port) port;

      ((NodePortCollection) portOwner.Ports).Add(port);
      defaultPort.Owner = portOwner;
      defaultPort.LocationModelParameter = parameter;
    }

    /// <inheritdoc/>
    public virtual void RemovePort(IPort port)
    {
      var defaultPort = (Port) port;

      ((NodePortCollection) port.Owner.Ports).Remove(port);
      // With Owner cleared, Contains(IPort) reports the removed port as not in the graph.
      defaultPort.Owner = null;
    }

    /// <inheritdoc/>
    public virtual bool Contains(IModelItem item)
    {
      // The checks run in this order, so an item implementing several interfaces is judged by the
      // first that matches. Unknown item kinds give false.
      if (item is INode)
        return Contains((INode) item);
      else if (item is IEdge)
        return Contains((IEdge) item);
      else if (item is IBend)
        return Contains((IBend) item);
      else if (item is IPort)
        return Contains((IPort) item);
      else if (item is ILabel)
        return Contains((ILabel) item);
      return false;
    }

    /// <inheritdoc/>
    public virtual bool Contains(INode node)
    {
      return nodesCollection.Contains(node);
    }

    /// <inheritdoc/>
    public virtual bool Contains(IEdge edge)
    {
      return edgesCollection.Contains(edge);
    }

    /// <inheritdoc/>
    public virtual bool Contains(IPort port)
    {
      // A port or label is contained when it has an owner that is itself contained. An owner that
      // is neither a node nor an edge counts as contained.
      var model = port.Owner;
      if (model != null)
      {
        if (model is INode && !Contains((INode) model))
          return false;
        if (model is IEdge && !Contains((IEdge) model))
          return false;
        return true;
      }
      return false;
    }

    /// <inheritdoc/>
    public virtual bool Contains(IBend bend)
    {
      // A bend is only as present as the edge that owns it. A bend without an owner is not
      // contained.
      return bend.Owner != null && Contains(bend.Owner);
    }

    /// <inheritdoc/>
    public virtual bool Contains(ILabel label)
    {
      var model = label.Owner;
      if (model != null)
      {
        if (model is INode && !Contains((INode) model))
          return false;
        if (model is IEdge && !Contains((IEdge) model))
          return false;
        return true;
      }
      return false;
    }

    /// <inheritdoc/>
    public IBend CreateBend(IEdge forEdge)
    {
      return CreateBendInstance(forEdge);
    }

    /// <summary>
    /// Creates a bend instance that is owned by the specified <paramref name="forEdge"/>.
    /// </summary>
    protected virtual OwnedLocation CreateBendInstance(IEdge forEdge)
    {
      return new OwnedLocation(forEdge);
    }

    /// <inheritdoc/>
    public void AddBend(IEdge forEdge, int index, IBend bend)
    {
      var bends = (Bends) forEdge.Bends;
      // The index is passed to the bend collection, which determines how a position outside the
      // current range is handled.
      bends.Add(index, bend);
    }

    /// <inheritdoc/>
    public void RemoveBend(IBend bend)
    {
      ((Bends) bend.Owner.Bends).Remove(bend);
    }

    /// <inheritdoc/>
    public ILabel CreateLabel(ILabelOwner owner, ILabelModelParameter parameter)
    {
      var label = CreateLabelInstance(parameter);
      // The owner is set but the label is not put into the owner's list. That happens only in
      // AddLabel.
      label.Owner = owner;
      return label;
    }

    /// <summary>
    /// Creates a <see cref="TextLabel"/> instance for the specified <paramref name="parameter"/>.
    /// </summary>
    protected virtual TextLabel CreateLabelInstance(ILabelModelParameter parameter)
    {
      return new TextLabel(parameter, "");
    }

    /// <inheritdoc/>
    public virtual void AddLabel(ILabelOwner owner, ILabel label)
    {
      var labels = (LabelCollection) owner.Labels;
      var defaultLabel = (TextLabel) label;

      // Here the label goes into the list before Owner is set. RemoveLabel reads Owner to find the
      // list, so Owner must stay set until removal.
      labels.Add(label);
      defaultLabel.Owner = owner;
    }

    /// <inheritdoc/>
    public virtual void RemoveLabel(ILabel label)
    {
      var labels = (LabelCollection) label.Owner.Labels;
      var defaultLabel = (TextLabel) label;

      labels.Remove(label);
      defaultLabel.Owner = null;
    }

    /// <inheritdoc/>
    public virtual void SetLabelText(ILabel label, string text)
    {
      var defaultLabel = (TextLabel) label;
      defaultLabel.Text = text;
    }

    /// <inheritdoc/>
    public virtual void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter)
    {
      var defaultLabel = (TextLabel) label;
      defaultLabel.LabelModelParameter = parameter;
    }

    /// <inheritdoc/>
    public void SetPortLocationParameter(IPort port, IPortLocationModelParameter locationModelParameter)
    {
      ((Port)port).LocationModelParameter = locationModelParameter;
    }

    /// <inheritdoc/>
    public void ReconnectEdge(IEdge edge, IPort sourcePort, IPort targetPort)
    {
      var de = (FoldedEdge) edge;
      // The "as" cast yields null for ports of other types, so such a port is always treated as
      // different and assigned. A null port clears that end.
      var dp = sourcePort as Port;

      if (dp != de.SourcePort)
        de.SourcePort = sourcePort;

      dp = targetPort as Port;
      if (dp != de.TargetPort)
        de.TargetPort = targetPort;
    }

    #endregion
  }
}
