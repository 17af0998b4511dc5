using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Drawing.Common;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Default implementation of <see cref="INode"/> as created by <see cref="DefaultGraph2"/>.
  /// </summary>
  /// <remarks>
  /// Note that the <see cref="INode.Style"/> primary holds an <see cref="VoidNodeStyle"/> and is therefore not initialized.
  /// </remarks>
  public class DefaultNode : LabelContainer, INode
  {
    private IRectangle layout;
    private IListEnumerable<IPort> ports;

    /// <summary>
    /// Creates a new instance by the given <paramref name="labelCollection"/>, <paramref name="layout"/>, and <paramref name="ports"/>.
    /// </summary>
    public DefaultNode([NotNull] IListEnumerable<ILabel> labelCollection, IRectangle layout, [NotNull] IListEnumerable<IPort> ports) : this((ILookupSource) null, labelCollection, layout, ports)
    {
      // The lookup refers to this node, so it can only be made after base construction, which
      // receives a null lookup first.
      SetLookup(new NodeLookup(this));
    }

    /// <summary>
    /// Creates a new instance of a node.
    /// </summary>
    /// <remarks>
    /// In this constructor the label collection passed on is a new <see cref="LabelCollection"/>, 
    /// which is backed by an instance of <see cref="System.Collections.Generic.List{T}"/>.
    /// </remarks>
    public DefaultNode() : this(new LabelCollection(), Rectangle.Create(), EmptyList<IPort>.Instance)
    {
      // The port collection needs the node as owner, which only exists inside the constructor
      // body. The empty list passed to the base constructor is replaced here.
      ports = new NodePortCollection(this);
    }


    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="lookup">The lookup to delegate to.</param>
    /// <param name="labelCollection">The collection containing the labels.</param>
    /// <param name="layout">The layout in world coordinates.</param>
    /// <param name="ports">The ports of this node.</param>
    public DefaultNode(ILookupSource lookup, [NotNull] IListEnumerable<ILabel> labelCollection, IRectangle layout, [NotNull] IListEnumerable<IPort> ports) : base(lookup, labelCollection)
    {
      this.layout = layout;
      this.ports = ports;
    }

    /// <summary>
    /// Gets/sets the layout of this node.
    /// </summary>
    public IRectangle Layout
    {
      get { return layout; }
      set { layout = value; }
    }

    /// <summary>
    /// A node never holds a null style. It starts with the void style, and the setter rejects null.
    /// </summary>
    private INodeStyle style = VoidNodeStyle.Instance;

    /// <inheritdoc/>
    public INodeStyle Style
    {
      get { return style; }
      set
      {
        if (value == null)
        {
          throw new System.ArgumentNullException();
        }
        style = value;
      }
    }

    /// <inheritdoc/>
    public IListEnumerable<IPort> Ports
    {
      get { return ports; }
      set
      {
        if (value == null)
        {
          throw new System.ArgumentNullException("value");
        }
        ports = value;
      }
    }

    /// <summary>
    /// Returns this node for <c>ITaggable</c> and the same instance as <see cref="Layout"/> for types the layout is an instance of.
    /// </summary>
    public override object Lookup(System.Type type)
    {
      // Lookups resolved by the base take precedence. The node and its layout are only fallbacks.
      var o = base.Lookup(type);
      if (o == null)
      {
        if (type == typeof(ITaggable))
        {
          return this;
        }
        else if (type.IsInstanceOfType(layout))
        {
          return layout;
        }
      }
      return o;
    }
  }
}
