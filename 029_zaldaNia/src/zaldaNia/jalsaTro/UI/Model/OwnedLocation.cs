using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The graph's own bend: a location that an edge owns. It is its own mutable point, so the graph
  /// moves it through the point it looks up; the rest of its lookup is the bend's item model.
  /// </summary>
  public class OwnedLocation : TaggedLookupBase, IBend, IMutablePoint, Markup.IMarkupProvider
  {
    private readonly IEdge owner;
    private double x;
    private double y;

    public OwnedLocation(IEdge owner) : this(owner, PointD.Origin)
    {
    }

    public OwnedLocation(IEdge owner, IPoint location) : this(owner, new PointD(location.X, location.Y))
    {
    }

    public OwnedLocation(IEdge owner, PointD location) : base(null)
    {
      this.owner = owner;
      x = location.X;
      y = location.Y;
      SetLookup(new BendItemModel(this));
    }

    public IEdge Owner
    {
      get { return owner; }
    }

    public IPoint Location
    {
      get { return this; }
    }

    public double X
    {
      get { return x; }
      set { x = value; }
    }

    public double Y
    {
      get { return y; }
      set { y = value; }
    }

    public override object Lookup(Type type)
    {
      if (type == typeof(IMutablePoint) || type == typeof(IPositionSettable) || type == typeof(IPoint))
      {
        return this;
      }
      return base.Lookup(type);
    }

    /// <summary>The markup that GraphML writes the bend as.</summary>
    public System.Windows.Markup.MarkupExtension ProvideExtension(System.ComponentModel.ITypeDescriptorContext context)
    {
      return new Markup.BendExtension { Location = new PointD(x, y), Tag = Tag };
    }
  }
}
