using System;
using System.Collections.Generic;
using System.Collections;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// An <see cref="IEdge"/> implementation especially for dummy edges created
  /// by the folding implementation.
  /// </summary>
  public class FoldedEdge : LabelContainer, IEdge {
    private IPort target;
    private IPort source;
    private zaldaNia.Canvas.Model.IListEnumerable<IBend> bendList;

    /// <summary>
    /// Creates a new instance with the given ports, an empty label collection,
    /// an empty bend collection and the void edge style.
    /// </summary>
    /// <param name="sourcePort">the source port of the newly created edge</param>
    /// <param name="targetPort">the target port of the newly created edge</param>
    public FoldedEdge(IPort sourcePort, IPort targetPort)
      : this((Canvas.Model.IListEnumerable<ILabel>)new Canvas.Model.WrappedListEnumerable<ILabel>(),
          sourcePort, targetPort, (Canvas.Model.IListEnumerable<IBend>)new
            Bends()) {
    }

    /// <summary>
    ///   Creates a new instance with the given <paramref name="labelCollection" />, ports and bends
    ///   that uses an <see cref="EdgeModel"/> as lookup.
    /// </summary>
    /// <param name="labelCollection">the preset collection of labels</param>
    /// <param name="sourcePort">the source port of the newly created edge</param>
    /// <param name="targetPort">the target port of the newly created edge</param>
    /// <param name="bends">the preset collection of bends</param>
    public FoldedEdge([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.IListEnumerable<ILabel> labelCollection, IPort sourcePort, IPort targetPort,
      [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.IListEnumerable<IBend> bends)
      : this((zaldaNia.Support.ILookupSource) null, labelCollection, sourcePort, targetPort, bends) {
      // The lookup is set after construction because EdgeModel needs a reference to this edge,
      // which does not exist yet while the base constructor runs. A null source is passed first
      // for that reason.
      SetLookup(new EdgeModel(this));
    }

    /// <summary>
    /// A new edge starts with the shared void edge style and with the shared empty port list, until
    /// a caller assigns its own.
    /// </summary>
    private zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle edgeStyle = zaldaNia.jalsaTro.UI.Drawing.Common.VoidEdgeStyle.Instance;
    private static readonly zaldaNia.Canvas.Model.IListEnumerable<IPort> 
	  EmptyPorts = zaldaNia.Support.EmptyList<IPort>.Instance;
    private zaldaNia.Canvas.Model.IListEnumerable<IPort> portList = EmptyPorts;
    
    /// <summary>
    ///   Creates a new instance with the given <paramref name="lookup" /> and
    ///   <paramref name="labelCollection" />.
    /// </summary>
    /// <param name="lookup">The lookup that will be used to create the lookup proxy.</param>
    /// <param name="labelCollection">the preset collection of labels</param>
    /// <param name="sourcePort">the source port of the newly created edge</param>
    /// <param name="targetPort">the target port of the newly created edge</param>
    /// <param name="bends">the preset collection of bends</param>
    public FoldedEdge(zaldaNia.Support.ILookupSource lookup,
      [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.IListEnumerable<ILabel> labelCollection,
      IPort sourcePort, IPort targetPort,
      [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.IListEnumerable<IBend> bends)
      : base(lookup, labelCollection) {
      target = targetPort;
      bendList = bends;
      source = sourcePort;
    }

    /// <summary>
    /// The style of this edge.
    /// </summary>
    public zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle Style {
      get { return edgeStyle; }
      set {
        // Style, Bends and Ports reject null, so their getters never return null. SourcePort and
        // TargetPort do accept null.
        if (value == null) { throw new System.ArgumentNullException(); }
        edgeStyle = value; }
    }

    /// <summary>
    /// The edge bend collection instance that stores the location of each edge bend.
    /// </summary>
    public Canvas.Model.IListEnumerable<IBend> Bends {
      get { return bendList; }
      set {
        if (value == null) { throw new System.ArgumentNullException(); }
        bendList = value; }
    }

    /// <summary>
    /// The source port of this edge.
    /// </summary>
    public IPort SourcePort {
      get { return source; }
      set { source = value; }
    }
    /// <summary>
    /// The target port of this edge.
    /// </summary>
    public IPort TargetPort {
      get { return target; }
      set { target = value; }
    }

    /// <summary>
    ///   The collection of dummy ports of this edge.
    /// </summary>
    public zaldaNia.Canvas.Model.IListEnumerable<IPort> Ports {
      get { return portList; }
      set {
        if (value == null) { throw new System.ArgumentNullException(); }
        portList = value;
      }
    }

    /// <summary>
    ///   Overridden to return <see langword="this" /> if the base lookup yields nothing and <paramref name="type" /> equals
    ///   <see cref="zaldaNia.Support.ITaggable" />.
    /// </summary>
    public override object Lookup(System.Type type) {
      object l = base.Lookup(type);
      // ITaggable is given only as a fallback, so a lookup entry set on the base lookup still
      // takes precedence.
      if (l == null && type == typeof(zaldaNia.Support.ITaggable)) { return this; }
      return l;
    }
	
  }
}
