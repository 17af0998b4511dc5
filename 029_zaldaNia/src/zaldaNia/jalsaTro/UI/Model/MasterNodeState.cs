using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The appearance of a master node in one folding state (collapsed or expanded): its own bounds, style,
  /// labels and ports, which the folding views show instead of the master node's own.
  /// </summary>
  internal sealed class MasterNodeState : INode
  {
    private readonly INode masterNode;
    private readonly FoldingManager manager;
    private RectD layout;
    private INodeStyle style;
    private readonly List<ILabel> labels = new List<ILabel>();
    private readonly List<IPort> ports = new List<IPort>();

    internal MasterNodeState(INode masterNode, FoldingManager manager)
    {
      this.masterNode = masterNode;
      this.manager = manager;
    }

    internal INode MasterNode { get { return masterNode; } }

    internal void SetLayout(RectD bounds) { layout = bounds; }

    internal void SetStyle(INodeStyle newStyle) { style = newStyle; }

    internal LabelState AddLabel(ILabel masterLabel, ILabelStyle labelStyle, string text, ILabelModelParameter parameter, SizeD preferredSize, object tag)
    {
      var label = new LabelState(this, labelStyle, text, parameter, preferredSize, tag);
      labels.Add(label);
      return label;
    }

    internal void RemoveLabel(int index) { labels.RemoveAt(index); }

    internal NodePortState AddPort(IPort masterPort)
    {
      var port = new NodePortState(masterPort, this);
      ports.Add(port);
      return port;
    }

    /// <summary>The state of the given master port at this node, or null if the node has none for it.</summary>
    internal NodePortState GetPortState(IPort masterPort)
    {
      foreach (NodePortState port in ports)
      {
        if (port.MasterPort == masterPort) return port;
      }
      return null;
    }

    /// <summary>The master port whose state the given port is, if the port belongs to this state of the given node.</summary>
    internal IPort GetMasterPort(INode node, NodePortState port)
    {
      return node == masterNode && ports.Contains(port) ? port.MasterPort : null;
    }

    public IRectangle Layout { get { return layout; } }
    public INodeStyle Style { get { return style; } }
    public IListEnumerable<ILabel> Labels { get { return new WrappedListEnumerable<ILabel>(labels); } }
    public IListEnumerable<IPort> Ports { get { return new WrappedListEnumerable<IPort>(ports); } }
    public object Tag { get; set; }

    public object Lookup(Type type)
    {
      return type.IsInstanceOfType(this) ? this : null;
    }
  }
}
