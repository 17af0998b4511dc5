/*
 * Holds a label's text, style, layout parameter, preferred size and tag for an owner entry of the
 * graph model, either as its own copies or by reading them from a bound ILabel. A public setter
 * first routes the change to the bound label, through the graph's LabelHandler where one is
 * needed. Otherwise it goes to the graph of the owner entry, using a key built from the owner kind
 * (node, edge, node port or edge port) and this label's position among the owner's labels. The
 * internal Set...Value methods overwrite only the stored copies, with no routing. AsLabel exposes
 * the instance as an ILabel whose members forward to these properties.
 */
using System;

using zaldaNia.Geometry;
using zaldaNia.GraphML;

namespace zaldaNia.Graph
{
  /// <summary>
  /// Stores the text, style, layout parameter, preferred size and tag of a label
  /// that belongs to an entry of the graph model.
  /// </summary>
  /// <remarks>
  /// If this instance is bound to a label of a graph, the values are read from that label
  /// and changes are passed on to it. Otherwise changes are applied through the graph
  /// that holds the owner of this label.
  /// </remarks>
  [MarkupExtensionConverter(typeof(LabelExtensionConverter))]
  public sealed class GraphLabel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GraphLabel"/> class that is bound to the given label.
    /// </summary>
    internal GraphLabel(LabelOwnerEntry owner, GraphModel graph, ILabel label)
        : this(owner, label.Text, label.LayoutParameter, label.Style, label.PreferredSize, label.Tag)
    {
      // With label set, every getter reads from it instead of the copies taken by the chained
      // constructor; the style, size, text and parameter setters additionally need graph to reach
      // the LabelHandler.
      this.graph = graph;
      this.label = label;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphLabel"/> class with the given values.
    /// </summary>
    internal GraphLabel(LabelOwnerEntry owner, string text, ILabelModelParameter parameter, ILabelStyle style, SizeD preferredSize, object tag)
    {
      // The values are stored unchecked; null is rejected only by the public setters for style,
      // text and layout parameter.
      this.style = style;
      this.owner = owner;
      this.text = text;
      this.preferredSize = preferredSize;
      this.parameter = parameter;
      this.userData = tag;
    }

    /// <summary>
    /// The label this instance is bound to, if any.
    /// </summary>
    internal ILabel Label
    {
      get { return label; }
    }

    /// <summary>
    /// Builds the key for a label of a node entry, pairing this label's position from GetIndex with
    /// the entry's node, and reports the graph that holds the entry. It returns false when the
    /// owner isn't a NodeEntry or its node is still null, so the caller tries the next owner kind.
    /// </summary>
    private bool TryGetNodeLabelKey(out NodeLabelKey key, out GraphModel targetGraph)
    {
      var nodeEntry = owner as NodeEntry;
      if (nodeEntry != null && nodeEntry.Node != null)
      {
        key = new NodeLabelKey(GetIndex(), nodeEntry.Node);
        targetGraph = nodeEntry.GetGraph();
        return true;
      }
      key = default(NodeLabelKey);
      targetGraph = null;
      return false;
    }

    /// <summary>
    /// Same as the node case, but keyed by the edge entry's key instead of the edge itself; it
    /// needs GetEdge to return a non-null edge.
    /// </summary>
    private bool TryGetEdgeLabelKey(out EdgeLabelKey key, out GraphModel targetGraph)
    {
      var edgeEntry = owner as EdgeEntry;
      if (edgeEntry != null && edgeEntry.GetEdge() != null)
      {
        key = new EdgeLabelKey(GetIndex(), edgeEntry.GetKey());
        targetGraph = edgeEntry.GetGraph();
        return true;
      }
      key = default(EdgeLabelKey);
      targetGraph = null;
      return false;
    }

    /// <summary>
    /// A node port has no key type here, so the port and the index are handed back separately, and
    /// the graph is found through the port's node entry.
    /// </summary>
    private bool TryGetPortLabelKey(out IPort port, out int index, out GraphModel targetGraph)
    {
      var portEntry = owner as NodePortEntry;
      if (portEntry != null)
      {
        index = GetIndex();
        port = portEntry.GetPort();
        targetGraph = portEntry.GetNodeEntry().GetGraph();
        return true;
      }
      port = null;
      index = -1;
      targetGraph = null;
      return false;
    }

    private bool TryGetEdgePortLabelKey(out EdgePortLabelKey key, out int index, out GraphModel targetGraph)
    {
      var portEntry = owner as EdgePortEntry;
      if (portEntry != null)
      {
        index = GetIndex();
        // The flag is true when this entry is, by reference, the edge entry's source port entry,
        // so a label on the target port entry yields false; together with the edge key it picks
        // the end of the edge.
        key = new EdgePortLabelKey(ReferenceEquals(portEntry, portEntry.GetEdgeEntry().SourcePortEntry), portEntry.GetEdgeEntry().GetKey());
        targetGraph = portEntry.GetEdgeEntry().GetGraph();
        return true;
      }
      key = default(EdgePortLabelKey);
      index = -1;
      targetGraph = null;
      return false;
    }

    /// <summary>
    /// Gets or sets the style of the label.
    /// </summary>
    [NotNull]
    public ILabelStyle Style
    {
      get
      {
        // An unbound instance returns its own copy; a bound one reads through to the label, so the
        // value reflects the label rather than the copy taken at construction.
        if (label == null)
        {
          return style;
        }
        return label.Style;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        // Routing order is the bound label first, then the owner kinds node, edge, node port and
        // edge port; the first that applies handles the change and the setter returns. If none
        // applies, nothing changes, not even the stored copy.
        if (label != null && graph != null)
        {
          graph.LabelHandler.SetStyle(label, value);
          return;
        }
        if (TryGetNodeLabelKey(out var nodeKey, out var targetGraph))
        {
          targetGraph.SetNodeLabelStyle(nodeKey, value, true);
          return;
        }
        if (TryGetEdgeLabelKey(out var edgeKey, out targetGraph))
        {
          targetGraph.SetEdgeLabelStyle(edgeKey, value, true);
          return;
        }
        if (TryGetPortLabelKey(out var port, out var index, out targetGraph))
        {
          targetGraph.SetPortLabelStyle(port, index, value, true);
          return;
        }
        // The index variable from the node port attempt is reused, and TryGetEdgePortLabelKey
        // overwrites it.
        if (TryGetEdgePortLabelKey(out var edgePortKey, out index, out targetGraph))
        {
          targetGraph.SetEdgePortLabelStyle(edgePortKey, index, value, true);
        }
      }
    }

    /// <summary>
    /// Overwrites only the stored copy, with no null check and no routing; while a label is bound,
    /// the getter ignores this copy.
    /// </summary>
    internal void SetStyleValue(ILabelStyle newStyle)
    {
      style = newStyle;
    }

    /// <summary>
    /// Gets or sets the preferred size of the label.
    /// </summary>
    public SizeD PreferredSize
    {
      get
      {
        if (label == null)
        {
          return preferredSize;
        }
        return label.PreferredSize;
      }
      set
      {
        // There is no null check because SizeD is a struct, and SizeD.Empty (negative width and
        // height) is passed on like any other value.
        if (label != null && graph != null)
        {
          graph.LabelHandler.SetPreferredSize(label, value);
          return;
        }
        if (TryGetNodeLabelKey(out var nodeKey, out var targetGraph))
        {
          targetGraph.SetNodeLabelPreferredSize(nodeKey, value, true);
          return;
        }
        if (TryGetEdgeLabelKey(out var edgeKey, out targetGraph))
        {
          targetGraph.SetEdgeLabelPreferredSize(edgeKey, value, true);
          return;
        }
        if (TryGetPortLabelKey(out var port, out var index, out targetGraph))
        {
          targetGraph.SetPortLabelPreferredSize(port, index, value, true);
          return;
        }
        if (TryGetEdgePortLabelKey(out var edgePortKey, out index, out targetGraph))
        {
          targetGraph.SetEdgePortLabelPreferredSize(edgePortKey, index, value, true);
        }
      }
    }

    /// <summary>
    /// Like SetStyleValue, this touches only the copy.
    /// </summary>
    internal void SetPreferredSizeValue(SizeD newPreferredSize)
    {
      preferredSize = newPreferredSize;
    }

    /// <summary>
    /// The entry of the graph model that owns this label.
    /// </summary>
    internal LabelOwnerEntry Owner
    {
      get { return owner; }
      // Settable because GetIndex and every key builder read the owner on each call, so changing
      // it redirects where later setters route.
      set { owner = value; }
    }

    /// <summary>
    /// Gets or sets the text of the label.
    /// </summary>
    [NotNull]
    public string Text
    {
      get
      {
        if (label == null)
        {
          return text;
        }
        return label.Text;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        if (label != null && graph != null)
        {
          graph.LabelHandler.SetText(label, value);
          return;
        }
        if (TryGetNodeLabelKey(out var nodeKey, out var targetGraph))
        {
          targetGraph.SetNodeLabelText(nodeKey, value, true);
          return;
        }
        if (TryGetEdgeLabelKey(out var edgeKey, out targetGraph))
        {
          targetGraph.SetEdgeLabelText(edgeKey, value, true);
          return;
        }
        if (TryGetPortLabelKey(out var port, out var index, out targetGraph))
        {
          targetGraph.SetPortLabelText(port, index, value, true);
          return;
        }
        if (TryGetEdgePortLabelKey(out var edgePortKey, out index, out targetGraph))
        {
          targetGraph.SetEdgePortLabelText(edgePortKey, index, value, true);
        }
      }
    }

    /// <summary>
    /// Only the copy changes, and a null text is accepted here although the public setter rejects
    /// it.
    /// </summary>
    internal void SetTextValue(string newText)
    {
      text = newText;
    }

    /// <summary>
    /// Gets or sets the layout parameter of the label.
    /// </summary>
    [NotNull]
    public ILabelModelParameter LayoutParameter
    {
      get
      {
        if (label == null)
        {
          return parameter;
        }
        return label.LayoutParameter;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        if (label != null && graph != null)
        {
          graph.LabelHandler.SetLayoutParameter(label, value);
          return;
        }
        if (TryGetNodeLabelKey(out var nodeKey, out var targetGraph))
        {
          targetGraph.SetNodeLabelLayoutParameter(nodeKey, value, true);
          return;
        }
        if (TryGetEdgeLabelKey(out var edgeKey, out targetGraph))
        {
          targetGraph.SetEdgeLabelLayoutParameter(edgeKey, value, true);
          return;
        }
        if (TryGetPortLabelKey(out var port, out var index, out targetGraph))
        {
          targetGraph.SetPortLabelLayoutParameter(port, index, value, true);
          return;
        }
        if (TryGetEdgePortLabelKey(out var edgePortKey, out index, out targetGraph))
        {
          targetGraph.SetEdgePortLabelLayoutParameter(edgePortKey, index, value, true);
        }
      }
    }

    internal void SetLayoutParameterValue(ILabelModelParameter newParameter)
    {
      parameter = newParameter;
    }

    /// <summary>
    /// Gets or sets additional user data.
    /// </summary>
    [CanBeNull]
    public object Tag
    {
      get
      {
        if (label == null)
        {
          return userData;
        }
        return label.Tag;
      }
      set
      {
        // The check compares against the current tag, read from the bound label if there is one, so
        // assigning the value it already holds is ignored.
        if (Tag != value)
        {
          // Unlike the other setters, a bound label takes the value directly, without needing
          // graph or going through the LabelHandler.
          if (label != null)
          {
            label.Tag = value;
            return;
          }
          if (TryGetNodeLabelKey(out var nodeKey, out var targetGraph))
          {
            targetGraph.SetNodeLabelTag(nodeKey, value, true);
            return;
          }
          if (TryGetEdgeLabelKey(out var edgeKey, out targetGraph))
          {
            targetGraph.SetEdgeLabelTag(edgeKey, value, true);
            return;
          }
          if (TryGetPortLabelKey(out var port, out var index, out targetGraph))
          {
            targetGraph.SetPortLabelTag(port, index, value, true);
            return;
          }
          if (TryGetEdgePortLabelKey(out var edgePortKey, out index, out targetGraph))
          {
            targetGraph.SetEdgePortLabelTag(edgePortKey, index, value, true);
          }
        }
      }
    }

    internal void SetTagValue(object newTag)
    {
      userData = newTag;
    }

    /// <summary>
    /// Returns the position of this label among the labels of its owner.
    /// </summary>
    /// <exception cref="ArgumentException">If the owner doesn't contain this label.</exception>
    internal int GetIndex()
    {
      // Position is counted by reference identity over Owner.GraphLabels, so an equal but
      // different instance doesn't match. For example, labels [A, this, B] give 1. It runs on
      // every routed set, since the key builders call it.
      int index = 0;
      foreach (GraphLabel graphLabel in Owner.GraphLabels)
      {
        if (ReferenceEquals(graphLabel, this))
        {
          return index;
        }
        index++;
      }
      // Reached only when this instance isn't among the owner's labels.
      throw new ArgumentException();
    }

    /// <summary>
    /// Returns an <see cref="ILabel"/> view of this instance.
    /// </summary>
    [NotNull]
    public ILabel AsLabel()
    {
      // Created once on first use and cached, so repeated calls return the same wrapper object.
      if (wrapper == null)
      {
        wrapper = new LabelWrapper(this);
      }
      return wrapper;
    }

    /// <summary>
    /// An ILabel view whose members forward to the outer GraphLabel, so reads and writes through it
    /// follow the same routing as the outer properties.
    /// </summary>
    [MarkupExtensionConverter(typeof(LabelExtensionConverter))]
    private class LabelWrapper : ILabel, IModelItem, ILookup, ILabelProxy
    {
      private readonly GraphLabel graphLabel;

      public LabelWrapper(GraphLabel graphLabel)
      {
        this.graphLabel = graphLabel;
      }

      public ILabelStyle Style
      {
        get { return graphLabel.Style; }
        set { graphLabel.Style = value; }
      }

      public SizeD PreferredSize
      {
        get { return graphLabel.PreferredSize; }
        set { graphLabel.PreferredSize = value; }
      }

      public ILabelOwner Owner
      {
        get
        {
          // Maps the owner entry to the public owner: node and edge entries give their owner
          // object, and a port candidate gives its port. Any other LabelOwnerEntry kind throws
          // InvalidOperationException.
          var nodeEntry = graphLabel.Owner as NodeEntry;
          if (nodeEntry != null)
          {
            return nodeEntry.GetOwner();
          }
          var edgeEntry = graphLabel.Owner as EdgeEntry;
          if (edgeEntry != null)
          {
            return edgeEntry.GetOwner();
          }
          var portCandidate = graphLabel.Owner as PortCandidate;
          if (portCandidate != null)
          {
            return portCandidate.GetPort();
          }
          throw new InvalidOperationException("Unknown owner");
        }
      }

      public string Text
      {
        get { return graphLabel.Text; }
        set { graphLabel.Text = value; }
      }

      public ILabelModelParameter LayoutParameter
      {
        get { return graphLabel.LayoutParameter; }
        set { graphLabel.LayoutParameter = value; }
      }

      public object Tag
      {
        get { return graphLabel.Tag; }
        set { graphLabel.Tag = value; }
      }

      /// <summary>
      /// Lets callers get from the ILabel view back to the GraphLabel behind it; any other
      /// requested type, including ILabel itself, gives null.
      /// </summary>
      public object Lookup(Type type)
      {
        if (type == typeof(ILabelProxy))
        {
          return this;
        }
        if (type == typeof(GraphLabel))
        {
          return graphLabel;
        }
        return null;
      }
    }

    /// <summary>
    /// These copies are what the getters return when no label is bound.
    /// </summary>
    private ILabelStyle style;
    private LabelOwnerEntry owner;
    private string text;
    private SizeD preferredSize;
    private ILabelModelParameter parameter;
    private object userData;
    private LabelWrapper wrapper;
    /// <summary>
    /// graph is fixed at construction and stays null for instances made by the value constructor;
    /// label is set by the binding constructor.
    /// </summary>
    private readonly GraphModel graph;
    private ILabel label;
  }
}
