/*
 * Presents two graphs as one editable graph. Each edit or query first asks the first graph, held
 * in the inherited graph field, whether it contains the item, and otherwise hands the call to the
 * second graph. The collection properties return combined views built from both graphs'
 * collections in the constructor. Edge creation and reconnection require all endpoints to sit in
 * the same graph. Dispose releases the second graph's event subscription and the combined views
 * before passing on to the base teardown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Flattens editing responsibility for all members of
  /// the given two graphs into this one.
  /// </summary>
  public sealed class CompositeGraph: GraphDecorator
  {

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public CompositeGraph(IGraph graph, IGraph graph2) : base(graph)
    {
      // The second graph is stored first, so every routing method below can fall back to it.
      otherGraph = graph2;
      SubscribeGraphEvents(graph2);
      // base.Nodes is read here, not Nodes, because the overriding Nodes property returns this
      // very field, which is still null at this point. The same applies to the six views below.
      nodes = new CombinedCollection<INode, INode, INode>(base.Nodes, graph2.Nodes);
      edges = new CombinedCollection<IEdge, IEdge, IEdge>(base.Edges, graph2.Edges);
      ports = new CombinedCollection<IPort, IPort, IPort>(base.Ports, graph2.Ports);
      bends = new CombinedCollection<IBend, IBend, IBend>(base.Bends, graph2.Bends);
      nodeLabels = new CombinedCollection<ILabel, ILabel, ILabel>(base.NodeLabels, graph2.NodeLabels);
      edgeLabels = new CombinedCollection<ILabel, ILabel, ILabel>(base.EdgeLabels, graph2.EdgeLabels);
      collectionModel = new CombinedCollection<IModelItem, IModelItem, IModelItem>(base.CollectionModel, graph2.CollectionModel);
    }

    /// <summary>
    /// Holds the second graph. It is set to null on dispose, which also marks the teardown as done.
    /// </summary>
    private IGraph otherGraph;
    private CombinedCollection<INode, INode, INode> nodes;
    private CombinedCollection<IEdge, IEdge, IEdge> edges;
    private CombinedCollection<ILabel, ILabel, ILabel> nodeLabels;
    private CombinedCollection<IBend, IBend, IBend> bends;
    private CombinedCollection<IPort, IPort, IPort> ports;
    private CombinedCollection<ILabel, ILabel, ILabel> edgeLabels;
    /// <summary>
    /// This view is readonly, so Dispose disposes it but cannot null it as it does the other views.
    /// </summary>
    private readonly CombinedCollection<IModelItem, IModelItem, IModelItem> collectionModel;

    /// <summary>
    /// Disposes this instance. 
    /// </summary>
    public override void Dispose()
    {
      // The null check makes a repeated Dispose skip the inner teardown, while base.Dispose still
      // runs on every call.
      if (otherGraph != null)
      {
        // Undoes the subscription made on the second graph in the constructor.
        UnsubscribeGraphEvents(otherGraph);
        nodes.Dispose();
        nodes = null;
        edges.Dispose();
        edges = null;
        bends.Dispose();
        bends = null;
        nodeLabels.Dispose();
        nodeLabels = null;
        edgeLabels.Dispose();
        edgeLabels = null;
        ports.Dispose();
        ports = null;
        collectionModel.Dispose();
        otherGraph = null;
      }
      base.Dispose();
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override IEdge CreateEdge(IPort sourcePort, IPort targetPort, IEdgeStyle style, object tag)
    {
      // Ownership is tested on the ports' owners, not the ports. For example, a source owned by
      // the first graph with a target owned by the second throws ArgumentOutOfRangeException
      // instead of creating an edge across graphs.
      if (graph.Contains(sourcePort.Owner))
      {
        if (graph.Contains(targetPort.Owner))
          return graph.CreateEdge(sourcePort, targetPort, style, tag);
        throw new ArgumentOutOfRangeException("Source port and target port need to belong to same graph.");
      }
      // A source owner in neither graph is reported as an ArgumentException on sourcePort. This
      // check comes before the target is tested.
      if (!otherGraph.Contains(sourcePort.Owner))
        throw new ArgumentException("Not in graph", "sourcePort");

      // The source is in the second graph, so the target must be there too.
      if (otherGraph.Contains(targetPort.Owner))
        return otherGraph.CreateEdge(sourcePort, targetPort, style, tag);
      throw new ArgumentOutOfRangeException("Source port and target port need to belong to same graph.");
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override IEdge CreateEdge(INode source, INode target, IEdgeStyle style, object tag)
    {
      // Follows the same routing as the port overload, testing the nodes themselves. The messages
      // still mention ports.
      if (graph.Contains(source))
      {
        if (graph.Contains(target))
          return graph.CreateEdge(source, target, style, tag);
        throw new ArgumentOutOfRangeException("Source port and target port need to belong to same graph.");
      }
      // A source node found in neither graph raises ArgumentException naming the source parameter.
      if (!otherGraph.Contains(source))
        throw new ArgumentException("Not in graph", "source");

      if (otherGraph.Contains(target))
        return otherGraph.CreateEdge(source, target, style, tag);
      throw new ArgumentOutOfRangeException("Source port and target port need to belong to same graph.");
    }

    /// <summary>
    /// An edge found in neither graph is ignored: no graph is called and nothing is thrown.
    /// </summary>
    public override void ReconnectEdge(IEdge edge, IPort sourcePort, IPort targetPort)
    {      
      if (graph.Contains(edge))
      {
        // Both port owners must be in the edge's own graph, otherwise ArgumentException is thrown
        // before any change is made.
        if (!(graph.Contains(sourcePort.Owner) && graph.Contains(targetPort.Owner)))
          throw new ArgumentException("Ports do no belong to the same graph as the edge!");
        graph.ReconnectEdge(edge, sourcePort, targetPort);
      }
      else if (otherGraph.Contains(edge))
      {
        if (!(otherGraph.Contains(sourcePort.Owner) && otherGraph.Contains(targetPort.Owner)))
          throw new ArgumentException("Ports do no belong to the same graph as the edge!");
        otherGraph.ReconnectEdge(edge, sourcePort, targetPort);
      }
    }

    /// <summary>
    /// Only the first graph is tested. Any port whose owner it lacks goes to the second graph
    /// unchecked.
    /// </summary>
    public override IListEnumerable<IEdge> GetAdjacentEdges(IPort port, EdgeDirections adjacencyType)
    {
      if (graph.Contains(port.Owner))
        return graph.GetAdjacentEdges(port, adjacencyType);
      return otherGraph.GetAdjacentEdges(port, adjacencyType);
    }

    /// <summary>
    /// Routes on the owner itself, with the same unchecked fallback to the second graph.
    /// </summary>
    public override IListEnumerable<IEdge> GetAdjacentEdges(IPortOwner portOwner, EdgeDirections adjacencyType)
    {
      if (graph.Contains(portOwner))
        return graph.GetAdjacentEdges(portOwner, adjacencyType);
      return otherGraph.GetAdjacentEdges(portOwner, adjacencyType);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void SetStyle(INode node, INodeStyle style)
    {
      // Like every setter below, this does not check the second graph: anything the first graph
      // lacks is passed to the second graph.
      if (graph.Contains(node))
        graph.SetStyle(node, style);
      else
        otherGraph.SetStyle(node, style);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void SetStyle(ILabel label, ILabelStyle style)
    {
      if (graph.Contains(label))
        graph.SetStyle(label, style);
      else
        otherGraph.SetStyle(label, style);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void SetStyle(IEdge edge, IEdgeStyle style)
    {
      if (graph.Contains(edge))
        graph.SetStyle(edge, style);
      else
        otherGraph.SetStyle(edge, style);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void SetStyle(IPort port, IPortStyle style)
    {
      if (graph.Contains(port))
        graph.SetStyle(port, style);
      else
        otherGraph.SetStyle(port, style);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override IBend AddBend(IEdge edge, int index, PointD location)
    {
      // The bend is added to whichever graph holds the edge. The index and location are passed on
      // unchanged.
      if (graph.Contains(edge))
        return graph.AddBend(edge, index, location);
      return otherGraph.AddBend(edge, index, location);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override ILabel AddLabel(ILabelOwner item, ILabelModelParameter labelModelParameter, ILabelStyle style, string text, SizeD preferredSize, object tag)
    {
      // The label goes to the graph that contains the owner item.
      if (graph.Contains(item))
        return graph.AddLabel(item, labelModelParameter, style, text, preferredSize, tag);
      return otherGraph.AddLabel(item, labelModelParameter, style, text, preferredSize, tag);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void SetLabelText(ILabel label, string text)
    {
      // Text changes are routed by the label's own membership.
      if (graph.Contains(label))
        graph.SetLabelText(label, text);
      else
        otherGraph.SetLabelText(label, text);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void MoveBend(IBend bend, PointD location)
    {
      // Routed by the bend, not by the edge that owns it.
      if (graph.Contains(bend))
        graph.MoveBend(bend, location);
      else
        otherGraph.MoveBend(bend, location);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void SetLabelPreferredSize(ILabel label, SizeD preferredSize)
    {
      // Sent to the first graph if it contains the label, otherwise to the second.
      if (graph.Contains(label))
        graph.SetLabelPreferredSize(label, preferredSize);
      else
        otherGraph.SetLabelPreferredSize(label, preferredSize);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void SetLabelModelParameter(ILabel label, ILabelModelParameter parameter)
    {
      // Label placement changes go to the label's graph.
      if (graph.Contains(label))
        graph.SetLabelModelParameter(label, parameter);
      else
        otherGraph.SetLabelModelParameter(label, parameter);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void SetPortLocationParameter(IPort port, IPortLocationModelParameter location)
    {
      // Routed by the port itself, not by its owner.
      if (graph.Contains(port))
        graph.SetPortLocationParameter(port, location);
      else
        otherGraph.SetPortLocationParameter(port, location);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void SetNodeBounds(INode node, RectD bounds)
    {
      // The new bounds go to the graph that holds the node.
      if (graph.Contains(node))
        graph.SetNodeBounds(node, bounds);
      else
        otherGraph.SetNodeBounds(node, bounds);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void Remove(INode node)
    {
      // Removal is sent to one graph only, the first that reports the node.
      if (graph.Contains(node))
        graph.Remove(node);
      else
        otherGraph.Remove(node);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void Remove(IEdge edge)
    {
      // Like node removal, only one graph gets the call.
      if (graph.Contains(edge))
        graph.Remove(edge);
      else
        otherGraph.Remove(edge);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void Remove(ILabel label)
    {
      // The label is removed from the graph that reports it, or else from the second graph.
      if (graph.Contains(label))
        graph.Remove(label);
      else
        otherGraph.Remove(label);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void Remove(IPort port)
    {
      // Routed by the port itself, not by its owner.
      if (graph.Contains(port))
        graph.Remove(port);
      else
        otherGraph.Remove(port);
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override void Remove(IBend bend)
    {
      // The bend is removed through the graph that contains it.
      if (graph.Contains(bend))
        graph.Remove(bend);
      else
        otherGraph.Remove(bend);
    }

    #region statistics
    /// <summary>
    /// See base.
    /// </summary>
    public override IObservableCollection<INode> Nodes
    {
      // Returns the combined view. After Dispose this field is null.
      get { return nodes; }
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override IObservableCollection<IModelItem> CollectionModel
    {
      // Unlike the other views, this field is never nulled, so it still returns the disposed view
      // after Dispose.
      get { return collectionModel; }
    }
    /// <summary>
    /// See base.
    /// </summary>
    public override IObservableCollection<IEdge> Edges
    {
      // Combined edges of both graphs.
      get { return edges; }
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override IObservableCollection<ILabel> EdgeLabels
    {
      // Combined edge labels of both graphs.
      get { return edgeLabels; }
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override IObservableCollection<ILabel> NodeLabels
    {
      // Combined node labels of both graphs.
      get { return nodeLabels; }
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override IObservableCollection<IPort> Ports
    {
      // Combined ports of both graphs.
      get { return ports; }
    }

    /// <summary>
    /// See base.
    /// </summary>
    public override IObservableCollection<IBend> Bends
    {
      // Combined bends of both graphs.
      get { return bends; }
    }
    #endregion

    /// <summary>
    /// See base.
    /// </summary>
    public override bool Contains(IModelItem item)
    {
      // True when either the base check or the second graph reports the item. Because of the
      // short-circuit, the second graph is asked only when the base check fails.
      return base.Contains(item) || otherGraph.Contains(item);
    }
  }
}
