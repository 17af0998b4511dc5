/*
 * Builds nodes, edges and ports for the graph being parsed from the values a GenericObjectParser
 * in the parse context holds under string keys such as "CreationPropertyKeys.Style". Any value
 * that is missing or of the wrong type is replaced by a default taken from the graph or its
 * grouping support. Nodes are placed in a group hierarchy when the graph offers IGroupingSupport.
 * CreateNode and CreateEdge both end by passing the collected labels to AddLabels.
 */
using System;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Markup.Common;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Creates graph elements, like nodes, edges, and ports, during parsing.
  /// </summary>
  /// <remarks>
  /// The elements are created from the creation properties found in the parse context.
  /// Labels found there are added to the created node or edge.
  /// </remarks>
  public class GraphElementCreator : IElementFactory
  {
    /// <summary>
    /// Creates the node from the provided properties (grouping information, layout, style, tag, and labels).
    /// </summary>
    public virtual INode CreateNode(IParseContext context)
    {
      IGraph graph = context.Graph;
      IGroupingSupport groupingSupport = LookupExtensions.Get<IGroupingSupport>(graph);
      RectD? layout = null;
      INodeStyle style = null;
      object tag = null;
      // Without a GenericObjectParser in the context, every property stays null and only defaults
      // are used.
      GenericObjectParser cpk = LookupExtensions.Get<GenericObjectParser>(context);
      System.Collections.IEnumerable labels = null;
      if (cpk != null)
      {
        object layoutValue = cpk["CreationPropertyKeys.Layout"];
        // A layout of any other type is ignored, so the default bounds are used further down.
        if (layoutValue is RectD)
        {
          layout = (RectD)layoutValue;
        }
        style = cpk["CreationPropertyKeys.Style"] as INodeStyle;
        tag = cpk["CreationPropertyKeys.Tag"];
        labels = cpk["CreationPropertyKeys.Labels"] as System.Collections.IEnumerable;
      }

      INode node;
      if (groupingSupport != null)
      {
        INode parent;
        // The third entry of the object stack becomes the parent only if it is an INode; otherwise
        // the new node goes under the hierarchy root.
        if (context.ObjectStack.Count > 2 && context.ObjectStack[2] is INode)
        {
          parent = (INode)context.ObjectStack[2];
        }
        else
        {
          parent = groupingSupport.Hierarchy.Root;
        }

        // Only a boxed bool true makes a group node; null, false or a value of another type
        // creates an ordinary node.
        if (cpk != null && true.Equals(cpk["CreationPropertyKeys.IsGroupNode"]))
        {
          if (style == null)
          {
            style = GroupNodeExtensions.GetDefaultGroupNodeStyle(groupingSupport);
          }
          if (!layout.HasValue)
          {
            layout = GroupNodeExtensions.GetDefaultBounds(groupingSupport);
          }
          node = groupingSupport.CreateGroupNode(parent, layout.Value, style, tag);
        }
        else
        {
          // For an ordinary node with grouping, the defaults come from groupingSupport.Graph
          // rather than from context.Graph.
          if (style == null)
          {
            style = GraphExtensions.GetDefaultNodeStyle(groupingSupport.Graph);
          }
          if (!layout.HasValue)
          {
            layout = GraphExtensions.GetDefaultNodeBounds(groupingSupport.Graph);
          }
          node = groupingSupport.CreateNode(parent, layout.Value, style, tag);
        }
      }
      else
      {
        if (style == null)
        {
          style = GraphExtensions.GetDefaultNodeStyle(graph);
        }
        if (!layout.HasValue)
        {
          layout = GraphExtensions.GetDefaultNodeBounds(graph);
        }
        node = graph.CreateNode(layout.Value, style, tag);
      }
      // Labels are added after the node exists, because each label needs its owner.
      AddLabels(graph, node, labels);
      return node;
    }

    /// <summary>
    /// Create an edge to connect the provided source and target nodes (or ports, if both are given).
    /// </summary>
    public virtual IEdge CreateEdge(IParseContext context, INode sourceNode, IPort sourcePort, INode targetNode, IPort targetPort)
    {
      IEdgeStyle style = null;
      object tag = null;
      IGraph graph = context.Graph;
      System.Collections.IEnumerable bends = null;
      GenericObjectParser cpk = LookupExtensions.Get<GenericObjectParser>(context);
      System.Collections.IEnumerable labels = null;
      if (cpk != null)
      {
        style = cpk["CreationPropertyKeys.Style"] as IEdgeStyle;
        tag = cpk["CreationPropertyKeys.Tag"];
        bends = cpk["CreationPropertyKeys.Bends"] as System.Collections.IEnumerable;
        labels = cpk["CreationPropertyKeys.Labels"] as System.Collections.IEnumerable;
      }
      // A value that is not an IEdgeStyle counts as missing, so the style falls back to
      // EdgeDefaults.CloneStyle().
      if (style == null)
      {
        style = graph.EdgeDefaults.CloneStyle();
      }

      IEdge e;
      // Ports are used only when both are given; if either is null, the edge connects the nodes.
      if (sourcePort != null && targetPort != null)
      {
        e = graph.CreateEdge(sourcePort, targetPort, style, tag);
      }
      else
      {
        e = graph.CreateEdge(sourceNode, targetNode, style, tag);
      }
      if (bends != null)
      {
        // Every element must be an IBend, or the cast in the loop throws. Each bend is added at
        // its location as a PointD in list order, and its tag is copied onto the new bend.
        foreach (IBend bend in bends)
        {
          IBend newBend = GraphExtensions.AddBend(graph, e, PointExtensions.ToPointD(bend.Location));
          newBend.Tag = bend.Tag;
        }
      }
      AddLabels(graph, e, labels);
      return e;
    }

    /// <summary>
    /// Copies each parsed label onto the owner, swapping the UnspecifiedLabelStyle markers and null
    /// values for the graph's defaults for that owner.
    /// </summary>
    private void AddLabels(IGraph graph, ILabelOwner owner, System.Collections.IEnumerable labels)
    {
      if (labels != null)
      {
        foreach (ILabel l in labels)
        {
          SizeD size = l.PreferredSize;
          ILabelModelParameter param;
          // The marker parameter is matched by reference, so only that exact shared instance is
          // replaced by the default.
          if (l.LabelModelParameter != null && l.LabelModelParameter != UnspecifiedLabelStyle.UnspecifiedParameter)
          {
            param = l.LabelModelParameter;
          }
          else
          {
            param = GraphExtensions.GetLabelModelParameter(graph, owner);
          }

          // The TagMode.NotSet marker becomes a null tag on the created label.
          object tag = l.Tag == TagMode.NotSet ? null : l.Tag;

          ILabelStyle style;
          if (l.Style != null && l.Style != UnspecifiedLabelStyle.Instance)
          {
            style = l.Style;
          }
          else
          {
            style = GraphExtensions.GetLabelStyle(graph, owner);
          }

          // An empty preferred size means no size was parsed, so the overload without a size is
          // called.
          if (size.IsEmpty)
          {
            GraphExtensions.AddLabel(graph, owner, param, style, l.Text, tag);
          }
          else
          {
            graph.AddLabel(owner, param, style, l.Text, size, tag);
          }
        }
      }
    }

    /// <summary>
    /// Creates the port with the provided location model parameter, port style and tag.
    /// </summary>
    public virtual IPort CreatePort(IParseContext context, IPortOwner portOwner)
    {
      IGraph graph = context.Graph;
      IPortLocationModelParameter param = null;
      IPortStyle style = null;
      Object tag = null;
      GenericObjectParser cpk = LookupExtensions.Get<GenericObjectParser>(context);
      if (cpk != null)
      {
        style = cpk["CreationPropertyKeys.Style"] as IPortStyle;
        param = cpk["CreationPropertyKeys.PortLocationModelParameter"] as IPortLocationModelParameter;
        tag = cpk["CreationPropertyKeys.Tag"];
      }

      // Style and location parameter fall back to the graph's defaults for this owner when they
      // are missing or of the wrong type.
      if (style == null)
      {
        style = GraphExtensions.GetPortStyle(graph, portOwner);
      }
      if (param == null)
      {
        param = GraphExtensions.GetPortLocationParameter(graph, portOwner);
      }

      return graph.AddPort(portOwner, param, style, tag);
    }
  }
}
