using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Folding
{
  /// <summary>
  /// Holds the view-layout state of an edge.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
  public sealed class EdgeViewState
  {
    /// <summary>
    /// Gets the view-layout of the edge labels.
    /// </summary>
    /// <value>A collection of <see cref="ILabel"/>.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public IList Labels
    {
      get { return this.labels; }
    }

    /// <summary>
    /// Gets/sets the view style of the edge.
    /// </summary>
    [DefaultValue(null)]
    public IEdgeStyle Style { get; set; }

    /// <summary>
    /// Gets the bend coordinates of the edge.
    /// </summary>
    /// <value>A collection of <see cref="IBend"/>.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public IList Bends
    {
      get { return this.bends; }
    }
    /// <summary>
    /// Gets/sets the source port of the edge.
    /// </summary>
    [DefaultValue(null)]
    public IPort SourcePort { get; set; }

    /// <summary>
    /// Gets/sets the target port of the edge.
    /// </summary>
    [DefaultValue(null)]
    public IPort TargetPort { get; set; }

    /// <summary>
    /// Gets/sets a tag that can be used to associated custom user data to
    /// edges.
    /// </summary>
    [DefaultValue(typeof(TagMode), "NotSet")]
    public object Tag
    {
      get { return this.tag; }
      set { this.tag = value; }
    }

    /// <summary>
    /// The lists are created once and exposed read-only, so serializers fill them in place as
    /// Content.
    /// </summary>
    private readonly List<ILabel> labels = new List<ILabel>();

    private readonly List<IBend> bends = new List<IBend>();

    /// <summary>
    /// TagMode.NotSet marks a tag that was never assigned, so it can be told apart from a tag
    /// explicitly set to null. It matches the DefaultValue given for serialization.
    /// </summary>
    private object tag = TagMode.NotSet;
  }

  /// <summary>
  /// Holds the view-layout state of a node.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [Obfuscation(ApplyToMembers = true, Exclude = true, StripAfterObfuscation = false)]
  public class NodeViewState 
  {
    /// <summary>
    /// Gets/sets the view layout of the node.
    /// </summary>
    public RectD Layout
    {
      get { return this.layout; }
      set
      {
        this.layout = value;
      }
    }

    /// <summary>
    /// Gets the view-layout of the node labels.
    /// </summary>
    /// <value>A collection of <see cref="ILabel"/>.</value>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [DefaultValue(null)]
    public IList Labels
    {
      get { return this.labels; }
    }

    /// <summary>
    /// Gets/sets the view style of this node.
    /// </summary>
    [DefaultValue(null)]
    public INodeStyle Style { get; set; }

    private RectD layout;

    /// <summary>
    /// Although Labels declares a null default, the list is never null.
    /// </summary>
    private readonly IList labels = new List<ILabel>();
  }

}
