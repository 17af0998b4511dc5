using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Animation;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;
using PointD = zaldaNia.Canvas.Geometry.Structs.PointD;

namespace zaldaNia.jalsaTro.UI.Animation
{
  /// <summary>
  /// Applies the changes made to the several graph elements by a layout algorithm.
  /// </summary>
  /// <remarks>
  /// The animation starts at the current values of the layout based data and then 
  /// animates the layout based data towards the new values.
  /// </remarks>
  public class LayoutTransitionAnimation : IAnimation
  {
    private readonly TimeSpan preferredDuration;

    // the list containing the animation for the nodes
    private CompositeAnimation nodeTimeLine;

    // the list containing the animation for the edges and ports
    private CompositeAnimation edgeTimeLine;

    // the list containing the animation for the node labels
    private CompositeAnimation nodeLabelTimeLine;

    // the list containing the animation for the edge labels
    private CompositeAnimation edgeLabelTimeLine;

    [NotNull]
    private readonly IGraph graph;
    [CanBeNull]
    private readonly IRemovableMap<INode, IRectangle> nodeLayout;
    [CanBeNull]
    private readonly IRemovableMap<IEdge, IPoint[]> bendLocations;
    [CanBeNull]
    private readonly IRemovableMap<IPort, IPortLocationModelParameter> portLocations;
    [CanBeNull]
    private readonly IRemovableMap<ILabel, ILabelModelParameter> edgeLabelParameters;
    [CanBeNull]
    private readonly IRemovableMap<ILabel, ILabelModelParameter> nodeLabelParameters;

    private bool autoAdjustGroupNodeBounds;

    /// <summary>
    /// Creates a new instance of LayoutTransitionAnimation for the given graph.
    /// </summary>
    private LayoutTransitionAnimation(IGraph graph, TimeSpan preferredDuration)
    {
      this.preferredDuration = preferredDuration;

      this.graph = graph;
      nodeTimeLine = new CompositeAnimation();
      edgeTimeLine = new CompositeAnimation();
      nodeLabelTimeLine = new CompositeAnimation();
      edgeLabelTimeLine = new CompositeAnimation();
    }

    /// <summary>
    /// Creates a new instance of <see cref="LayoutTransitionAnimation"/> for the given graph.
    /// </summary>
    /// <param name="graph">The graph to animate.</param>
    /// <param name="nodeLayout">
    /// The mapper that provides the layouts for the nodes being animated.
    /// This may be <code>null</code> if the node layout shouldn't be animated.
    /// </param>
    /// <param name="bendLocations">
    /// The mapper that provides the bend locations for the edges being animated.
    /// This may be <code>null</code> if the bend locations shouldn't be animated.
    /// </param>
    /// <param name="portLocations">
    /// The mapper that provides the port locations for the ports being animated.
    /// This may be <code>null</code> if the port locations shouldn't be animated.
    /// </param>
    /// <param name="nodeLabelParameters">
    /// The mapper that provides the label model parameter for the node labels being animated.
    /// This may be <code>null</code> if the node labels shouldn't be animated.
    /// </param>
    /// <param name="edgeLabelParameters">
    /// The mapper that provides the label model parameter for the edge labels being animated.
    /// This may be <code>null</code> if the edge labels shouldn't be animated.
    /// </param>
    /// <param name="preferredDuration">The preferred duration of the animation.</param>
    public LayoutTransitionAnimation([NotNull] IGraph graph, [CanBeNull] IRemovableMap<INode, IRectangle> nodeLayout,
                                          [CanBeNull] IRemovableMap<IEdge, IPoint[]> bendLocations, [CanBeNull] IRemovableMap<IPort, IPortLocationModelParameter> portLocations, 
                                          [CanBeNull] IRemovableMap<ILabel, ILabelModelParameter> nodeLabelParameters,
                                          [CanBeNull] IRemovableMap<ILabel, ILabelModelParameter> edgeLabelParameters, TimeSpan preferredDuration)
      : this(graph, preferredDuration)
    {
      this.nodeLayout = nodeLayout;
      this.bendLocations = bendLocations;
      this.portLocations = portLocations;
      this.edgeLabelParameters = edgeLabelParameters;
      this.nodeLabelParameters = nodeLabelParameters;
    }
      
    /// <summary>
    /// This method is called when the animation object is added to the animator.
    /// It will initialize the internal animations for the layout animation.
    /// </summary>
    public virtual void Initialize()
    {
      // Group node bounds are auto-adjusting only while the animation runs; the previous setting
      // is kept in autoAdjustGroupNodeBounds and restored in Finish. Otherwise each intermediate
      // child layout could resize its group and fight the group's own animation.
      var gcl = graph.Lookup(typeof (IGroupingSupport)) as IGroupingSupport;
      if (gcl != null)
      {
        autoAdjustGroupNodeBounds = gcl.AutoAdjustGroupNodeBounds;
        gcl.AutoAdjustGroupNodeBounds = false;
      }
      
      // Nodes are animated first, then edges and ports, then labels. Each time line is initialized
      // here, so the start values are captured from the graph as it is when the animation is
      // added.
      AnimateNodeLayout();
      AnimateEdgeLayout();
      AnimateLabels();
    }

    /// <seealso cref="IAnimation.Update"/>
    public virtual void Update(double time)
    {
      // All four time lines get the same normalized time, so nodes, bends, ports and labels move
      // together.
      nodeTimeLine.Update(time);
      edgeTimeLine.Update(time);
      nodeLabelTimeLine.Update(time);
      edgeLabelTimeLine.Update(time);
    }

    /// <seealso cref="IAnimation.Finish"/>
    public virtual void Finish()
    {
      nodeTimeLine.Finish();
      edgeTimeLine.Finish();
      nodeLabelTimeLine.Finish();
      edgeLabelTimeLine.Finish();

      //free memory
      nodeTimeLine = new CompositeAnimation();
      edgeTimeLine = new CompositeAnimation();
      nodeLabelTimeLine = new CompositeAnimation();
      edgeLabelTimeLine = new CompositeAnimation();

      // Restores the setting saved in Initialize. If no grouping support was found there, the
      // saved value is false, but this branch is skipped in the same way.
      var gcl = graph.Lookup(typeof(IGroupingSupport)) as IGroupingSupport;
      if (gcl != null)
      {
        gcl.AutoAdjustGroupNodeBounds = autoAdjustGroupNodeBounds;
      }
    }

    /// <summary>
    /// Gets the preferred duration of the total animation.
    /// </summary>
    public TimeSpan PreferredDuration
    {
      get { return preferredDuration; }
    }

    /// <summary>
    /// Animates the bends and the ports to their final location.
    /// </summary>
    private void AnimateEdgeLayout()
    {
      if (bendLocations != null)
      {
        foreach (IEdge edge in graph.Edges)
        {
          // An edge missing from the map yields null and keeps its current bends.
          IPoint[] finalBendLocations = bendLocations[edge];
          IPort sourcePort = edge.SourcePort;
          IPort targetPort = edge.TargetPort;
          if (finalBendLocations != null)
          {
            // End points come from the final port locations, not the current ones. Each end gets
            // its own visited set, so a cycle is cut separately for source and target.
            PointD sourcePoint = GetAbsoluteLocation(sourcePort, new zaldaNia.Support.HashSet<IPort>());
            PointD targetPoint = GetAbsoluteLocation(targetPort, new zaldaNia.Support.HashSet<IPort>());
            edgeTimeLine.AddChild(new EdgeBendAnimation(graph, edge, finalBendLocations, sourcePoint, targetPoint, preferredDuration));
          }
        }
      }
      if (portLocations != null)
      {
        foreach (IPort port in graph.Ports)
        {
          IPortLocationModelParameter endParameter = portLocations[port];
          // The comparison is by reference, so an equal but distinct parameter object still gets
          // an animation.
          if (endParameter != null && endParameter != port.LocationModelParameter)
          {
            edgeTimeLine.AddChild(new PortLocationAnimation(graph, port, endParameter, preferredDuration));
          }
        }
      }
      edgeTimeLine.Initialize();
    }

    /// <summary>
    /// Recursively finds the final absolute location for the given port.
    /// Ports at nodes are placed at a pseudo node with the final node layout,
    /// ports at edges are placed at a pseudo edge with the final bends and end points.
    /// </summary>
    /// <param name="port">The port to calculate the absolute location for.</param>
    /// <param name="visited">The ports that were already visited to find the absolute location of the given port.</param>
    /// <returns>
    /// The absolute location for the given port, or the origin if the port was already visited.
    /// </returns>
    private PointD GetAbsoluteLocation(IPort port, ICollection<IPort> visited)
    {
      // Ports at edges can refer back through edge ends to themselves. A port already on the
      // current path resolves to the origin, which stops endless recursion.
      if (visited.Contains(port))
      {
        return PointD.Origin;
      }
      visited.Add(port);
      INode owner = port.Owner as INode;
      // If there is no final parameter, the current one is used, so the port keeps its placement
      // relative to its owner's final geometry.
      IPortLocationModelParameter endParameter = portLocations != null ? portLocations[port] : null;
      if (endParameter == null)
      {
        // we don't have any layout information for this port
        endParameter = port.LocationModelParameter;
      }
      if (owner != null)
      {
        // The owner's final layout is used when it is known. Otherwise its current layout is used,
        // so the port follows a node that does not move.
        IRectangle nodeLayout = this.nodeLayout != null ? this.nodeLayout[owner] : null;
        if (nodeLayout == null)
        {
          nodeLayout = owner.Layout;
        }
        return CreatePseudoNodeForNode(owner, nodeLayout, port, endParameter);
      }
      IEdge ownerEdge = port.Owner as IEdge;
      if (ownerEdge != null)
      {
        // An edge with no entry in the map keeps its current bends, as in AnimateEdgeLayout.
        IList<IPoint> bends = bendLocations != null ? bendLocations[ownerEdge] : null;
        if (bends == null)
        {
          bends = new List<IPoint>();
          foreach (IBend bend in ownerEdge.Bends)
          {
            bends.Add(bend.Location);
          }
        }
        return CreatePseudoEdgeForPort(ownerEdge,
          GetAbsoluteLocation(ownerEdge.SourcePort, visited),
          GetAbsoluteLocation(ownerEdge.TargetPort, visited),
          bends, endParameter);
      }
      // A port that belongs to neither a node nor an edge is left at its current absolute
      // location.
      return port.Location.ToPointD();
    }

    /// <summary>
    /// Gets the absolute location for the given port located at the given node.
    /// This is done by creating a pseudo <see cref="INode"/>
    /// </summary>
    /// <param name="owner">The node that the port belongs to.</param>
    /// <param name="layout">The layout for the node to virtually move during the animation.</param>
    /// <param name="port">The port to get the location for.</param>
    /// <param name="parameter">The parameter that describes the location of the port at the node.</param>
    /// <returns></returns>
    private static PointD CreatePseudoNodeForNode(INode owner, IRectangle layout, IPort port, IPortLocationModelParameter parameter)
    {
      // A throwaway node with the final layout, the owner's style and tag, and this single port.
      // The location model can then evaluate the parameter as if the node were already in place.
      DefaultNode pseudoNode = new DefaultNode();
      pseudoNode.Layout = layout;
      pseudoNode.Style = owner.Style;
      pseudoNode.Tag = owner.Tag;
      Port pseudoPort = new Port(parameter, pseudoNode);
      pseudoPort.Style = port.Style;
      pseudoPort.Tag = port.Tag;
      pseudoNode.Ports = new WrappedListEnumerable<IPort>(new[] { pseudoPort });
      return parameter.Model.GetLocation(pseudoPort, parameter);
    }

    /// <summary>
    /// Gets the absolute location for the given port located at the given edge.
    /// This is done by creating a pseudo <see cref="IEdge"/>
    /// </summary>
    /// <param name="owner">The edge that the port belongs to.</param>
    /// <param name="sourcePort">The start point of the edge.</param>
    /// <param name="targetPort">The end point of the edge.</param>
    /// <param name="bends">The collection of locations to define the bends of the edge.</param>
    /// <param name="parameter">The parameter that describes the location of the port at the edge.</param>
    /// <returns></returns>
    private static PointD CreatePseudoEdgeForPort(IEdge owner, IPoint sourcePort, IPoint targetPort, IList<IPoint> bends,  IPortLocationModelParameter parameter)
    {
      // Zero-sized pseudo nodes at the computed end points. Their ports are anchored at the node
      // center, so the edge ends exactly at those points.
      DefaultNode sourcePseudoNode = new DefaultNode();
      ((GeometryBase) sourcePseudoNode.Layout).SetBounds(sourcePort.X, sourcePort.Y, 0, 0);
      sourcePseudoNode.Style = VoidNodeStyle.Instance;

      DefaultNode targetPseudoNode = new DefaultNode();
      ((GeometryBase) targetPseudoNode.Layout).SetBounds(targetPort.X, targetPort.Y, 0, 0);
      sourcePseudoNode.Style = VoidNodeStyle.Instance;

      Port sourcePseudoPort = new Port(NodeScaledPortLocationModel.NodeCenterAnchored,
        sourcePseudoNode) {Style = owner.SourcePort.Style, Tag = owner.SourcePort.Tag};
      Port targetPseudoPort = new Port(NodeScaledPortLocationModel.NodeCenterAnchored,
        targetPseudoNode) {Style = owner.TargetPort.Style, Tag = owner.TargetPort.Tag};

      sourcePseudoNode.Ports = new WrappedListEnumerable<IPort>(new[] { sourcePseudoPort });
      targetPseudoNode.Ports = new WrappedListEnumerable<IPort>(new[] { targetPseudoPort });

      // Each bend is inserted at index 0, so the pseudo edge holds the bends in reverse order of
      // the list.
      FoldedEdge pseudoEdge = new FoldedEdge(sourcePseudoPort, targetPseudoPort);

      for(int i = 0; i < bends.Count; i++)
        ((Bends) pseudoEdge.Bends).Add(0, new OwnedLocation(pseudoEdge, bends[i]));
      
      Port pseudoPort = new Port(parameter, pseudoEdge);
      return parameter.Model.GetLocation(pseudoPort, parameter);
    }

    /// <summary>
    /// Animates the nodes towards their final layout.
    /// </summary>
    private void AnimateNodeLayout()
    {
      if (nodeLayout != null)
      {
        // With a hierarchy, nodes are visited bottom-up: children are added before their groups.
        IHierarchy<INode> hierarchy = graph.Lookup(typeof (IHierarchy<INode>)) as IHierarchy<INode>;
        IEnumerable<INode> nodes = hierarchy == null ? graph.Nodes : HierarchyExtensions.GetDescendantsBottomUp(hierarchy, hierarchy.Root);
        foreach (INode node in nodes)
        {
          // A node whose final layout is null is not animated and stays where it is.
          IRectangle finalLayout = nodeLayout[node];
          if (finalLayout != null)
          {
            nodeTimeLine.AddChild(new NodeBoundsAnimation(graph, node, finalLayout, preferredDuration));
          }
        }
      }
      nodeTimeLine.Initialize();
    }

    /// <summary>
    /// Animates the label model parameters towards their final values.
    /// </summary>
    private void AnimateLabels()
    {
      if (nodeLabelParameters != null)
      {
        foreach (ILabel label in graph.NodeLabels)
        {
          ILabelModelParameter parameter = nodeLabelParameters[label];
          if (parameter != null && parameter != label.LabelModelParameter)
          {
            nodeLabelTimeLine.AddChild(new LabelModelAnimation(graph, label, parameter, preferredDuration));
          }
        }
      }
      // Node labels and edge labels use separate time lines. Each is initialized even when empty,
      // so Update and Finish can always be called on it.
      nodeLabelTimeLine.Initialize();
      
      if (edgeLabelParameters != null)
      {
        foreach (ILabel label in graph.EdgeLabels)
        {
          ILabelModelParameter parameter = edgeLabelParameters[label];
          if (parameter != null && parameter != label.LabelModelParameter)
          {
            edgeLabelTimeLine.AddChild(new LabelModelAnimation(graph, label, parameter, preferredDuration));
          }
        }
      }
      edgeLabelTimeLine.Initialize();
    }
  }
}
