using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A port that the folding keeps apart from the master graph: the port of a collapsed node's state or the
  /// port of a dummy edge's end.
  /// </summary>
  internal abstract class PortState : IPort
  {
    private readonly IPortOwner owner;
    private IPortStyle style;
    private IPortLocationModelParameter parameter;

    protected PortState(IPortOwner owner, IPort template)
    {
      this.owner = owner;
      style = template.Style;
      parameter = template.LocationModelParameter;
      Tag = template.Tag;
    }

    internal void SetStyle(IPortStyle newStyle) { style = newStyle; }

    internal void SetLocationParameter(IPortLocationModelParameter newParameter) { parameter = newParameter; }

    public IPortOwner Owner { get { return owner; } }
    public IPortStyle Style { get { return style; } }
    public IPortLocationModelParameter LocationModelParameter { get { return parameter; } }
    public IPoint Location { get { return parameter.Model.GetLocation(this, parameter); } }
    public object Tag { get; set; }

    public object Lookup(Type type)
    {
      return type.IsInstanceOfType(this) ? this : null;
    }
  }

  /// <summary>The state of a master port at a node's folding state.</summary>
  internal sealed class NodePortState : PortState
  {
    private readonly IPort masterPort;

    internal NodePortState(IPort masterPort, MasterNodeState owner) : base(owner, masterPort)
    {
      this.masterPort = masterPort;
    }

    internal IPort MasterPort { get { return masterPort; } }
  }

  /// <summary>The port at an end of a dummy edge, copied from the port of the edge it stands for.</summary>
  internal sealed class DummyPort : PortState
  {
    internal DummyPort(IPort template, IPortOwner owner) : base(owner, template)
    {
    }
  }
}
