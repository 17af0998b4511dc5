/*
 * Holds one folding state of an edge as an IEdge of its own. It keeps the ports with their kinds,
 * the style, and lists of bends and labels that it owns. These change only through the internal
 * setters and the add, insert and remove methods, while the public members are read-only. Clone
 * builds new bend and label states from the current values.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The appearance of a master edge in one folding state (its ends at given nodes, collapsed or not): its own
  /// ports, style, bends and labels, and the master edge that the views' dummy edge stands for first.
  /// </summary>
  internal sealed class EdgeStateBase : IEdge
  {
    private readonly FoldingManager manager;
    /// <summary>
    /// Can be replaced later through SetMainEdge, and Clone carries it into the copy.
    /// </summary>
    private IEdge mainEdge;
    private IPort sourcePort;
    private IPort targetPort;
    private EdgePortKind sourceKind;
    private EdgePortKind targetKind;
    private IEdgeStyle style;
    private readonly List<IBend> bends = new List<IBend>();
    private readonly List<ILabel> labels = new List<ILabel>();

    internal EdgeStateBase(FoldingManager manager, IEdge mainEdge, IPort sourcePort, EdgePortKind sourceKind, IPort targetPort, EdgePortKind targetKind, object tag)
    {
      this.manager = manager;
      this.mainEdge = mainEdge;
      // Ports go through SetPorts so that each port is always stored together with its kind, both
      // here and on later reassignment.
      SetPorts(sourcePort, sourceKind, targetPort, targetKind);
      Tag = tag;
    }

    internal IEdge GetMainEdge() { return mainEdge; }
    internal void SetMainEdge(IEdge edge) { mainEdge = edge; }
    internal EdgePortKind GetSourcePortKind() { return sourceKind; }
    internal EdgePortKind GetTargetPortKind() { return targetKind; }

    internal void SetPorts(IPort source, EdgePortKind newSourceKind, IPort target, EdgePortKind newTargetKind)
    {
      sourcePort = source;
      sourceKind = newSourceKind;
      targetPort = target;
      targetKind = newTargetKind;
    }

    internal void SetStyle(IEdgeStyle newStyle) { style = newStyle; }

    internal BendState AddBend(PointD location) { return InsertBend(bends.Count, location); }

    /// <summary>
    /// The index must lie between 0 and the bend count; List.Insert throws
    /// ArgumentOutOfRangeException otherwise.
    /// </summary>
    internal BendState InsertBend(int index, PointD location)
    {
      var bend = new BendState(this, location);
      bends.Insert(index, bend);
      return bend;
    }

    /// <summary>
    /// RemoveAt throws for an index outside the current list.
    /// </summary>
    internal void RemoveBend(int index) { bends.RemoveAt(index); }

    internal LabelState AddLabel(ILabel masterLabel, ILabelStyle labelStyle, string text, ILabelModelParameter parameter, SizeD preferredSize, object tag)
    {
      // The new label state is owned by this edge state and appended after any existing labels.
      var label = new LabelState(this, labelStyle, text, parameter, preferredSize, tag);
      labels.Add(label);
      return label;
    }

    internal void RemoveLabel(int index) { labels.RemoveAt(index); }

    /// <summary>A copy with the same ports, style, bends and labels, which later changes of this state leave alone.</summary>
    internal EdgeStateBase Clone()
    {
      // Bend locations are copied into new PointD values for new BendState objects, and labels are
      // re-added with a null master label.
      var copy = new EdgeStateBase(manager, mainEdge, sourcePort, sourceKind, targetPort, targetKind, Tag);
      copy.SetStyle(style);
      foreach (var bend in bends) copy.AddBend(new PointD(bend.Location)).Tag = bend.Tag;
      foreach (var label in labels) copy.AddLabel(null, label.Style, label.Text, label.LabelModelParameter, label.PreferredSize, label.Tag);
      return copy;
    }

    public IPort SourcePort { get { return sourcePort; } }
    public IPort TargetPort { get { return targetPort; } }
    public IEdgeStyle Style { get { return style; } }
    /// <summary>
    /// Each get returns a new wrapper around the owned list, so callers change bends only through
    /// the internal methods.
    /// </summary>
    public IListEnumerable<IBend> Bends { get { return new WrappedListEnumerable<IBend>(bends); } }
    public IListEnumerable<ILabel> Labels { get { return new WrappedListEnumerable<ILabel>(labels); } }
    /// <summary>
    /// The state has no ports of its own, so this list is always empty.
    /// </summary>
    public IListEnumerable<IPort> Ports { get { return EmptyList<IPort>.Instance; } }
    public object Tag { get; set; }

    public object Lookup(Type type)
    {
      // Answers only with this state itself, for any type it is an instance of, and returns null
      // for every other type.
      return type.IsInstanceOfType(this) ? this : null;
    }
  }
}
