using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
  // The state accessors of a folding manager's states, each keyed by the state's id: they read a value of
  // the state and set it through the manager, so that its views follow.

  /// <summary>The bounds of a node's folding state.</summary>
  internal sealed class NodeStateAccessor : IStateAccessor
  {
    private readonly FoldingManager manager;

    internal NodeStateAccessor(FoldingManager manager) { this.manager = manager; }

    public object GetState(object subject)
    {
      var layout = manager.GetMasterNode((NodeKey) subject).Layout;
      return new RectD(layout.X, layout.Y, layout.Width, layout.Height);
    }

    public void SetState(object subject, object state) { manager.SetNodeBounds((NodeKey) subject, (RectD) state, false); }

    public bool AreStatesEqual(object state1, object state2) { return Equals(state1, state2); }
  }

  /// <summary>The location parameter of a port at an end of a dummy edge.</summary>
  internal sealed class EdgePortStateAccessor : IStateAccessor
  {
    private readonly FoldingManager manager;

    internal EdgePortStateAccessor(FoldingManager manager) { this.manager = manager; }

    public object GetState(object subject)
    {
      var end = (MasterEdgeEnd) subject;
      var edge = manager.GetMasterEdge(end.Owner);
      return (end.IsSource ? edge.SourcePort : edge.TargetPort).LocationModelParameter;
    }

    public void SetState(object subject, object state)
    {
      manager.SetPortLocation((MasterEdgeEnd) subject, (IPortLocationModelParameter) state, false);
    }

    public bool AreStatesEqual(object state1, object state2) { return Equals(state1, state2); }
  }

  /// <summary>The location parameter of a master port at a node's folding state.</summary>
  internal sealed class NodePortStateAccessor : IStateAccessor
  {
    private readonly FoldingManager manager;

    internal NodePortStateAccessor(FoldingManager manager) { this.manager = manager; }

    public object GetState(object subject) { return manager.GetMasterPort((EdgePortState) subject).LocationModelParameter; }

    public void SetState(object subject, object state)
    {
      manager.SetFoldedPortLocation((EdgePortState) subject, (IPortLocationModelParameter) state, false);
    }

    public bool AreStatesEqual(object state1, object state2) { return Equals(state1, state2); }
  }

  /// <summary>The location of a bend of an edge's folding state.</summary>
  internal sealed class BendStateAccessor : IStateAccessor
  {
    private readonly FoldingManager manager;

    internal BendStateAccessor(FoldingManager manager) { this.manager = manager; }

    public object GetState(object subject)
    {
      var bendId = (BendDataId) subject;
      return new PointD(manager.GetMasterEdge(bendId.Owner).Bends[bendId.Index].Location);
    }

    public void SetState(object subject, object state) { manager.SetBendLocation((BendDataId) subject, (PointD) state, false); }

    public bool AreStatesEqual(object state1, object state2) { return Equals(state1, state2); }
  }
}
