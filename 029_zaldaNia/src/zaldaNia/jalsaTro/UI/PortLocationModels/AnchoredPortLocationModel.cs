using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.PortLocationModels
{
  /// <summary>
  /// Places a port at a location of its own, whatever its owner: a fixed point
  /// (<see cref="CreateParameter(PointD)"/>), or a point that it follows (<see cref="CreateLocationParameter"/>),
  /// as the drag modes' dummy ports and the animations follow the mouse or the animated location.
  /// </summary>
  public sealed class AnchoredPortLocationModel : IPortLocationModel
  {
    /// <summary>The shared instance.</summary>
    public static readonly AnchoredPortLocationModel Instance = new AnchoredPortLocationModel();

    private AnchoredPortLocationModel()
    {
    }

    /// <summary>A parameter that places the port at <paramref name="anchor"/>.</summary>
    public IPortLocationModelParameter CreateParameter(PointD anchor)
    {
      return new AnchorParameter(this, anchor);
    }

    /// <summary>A parameter that places the port wherever <paramref name="location"/> is, read each time.</summary>
    public IPortLocationModelParameter CreateLocationParameter(IPoint location)
    {
      return new LocationParameter(this, location);
    }

    /// <inheritdoc />
    public PointD GetLocation(IPort port, IPortLocationModelParameter parameter)
    {
      AnchorParameter anchor = parameter as AnchorParameter;
      if (anchor != null)
      {
        return anchor.Anchor;
      }
      return ((LocationParameter) parameter).Location.ToPointD();
    }

    /// <inheritdoc />
    public IPortLocationModelParameter CreateParameter(IPortOwner portOwner, PointD location)
    {
      return CreateParameter(location);
    }

    /// <inheritdoc />
    public ILookupSource GetContext(IPort port, IPortLocationModelParameter parameter)
    {
      return Lookups.Empty;
    }

    /// <inheritdoc />
    public object Lookup(Type type)
    {
      return null;
    }

    internal sealed class AnchorParameter : IPortLocationModelParameter, Markup.IMarkupProvider
    {
      private readonly IPortLocationModel model;
      internal readonly PointD Anchor;

      internal AnchorParameter(IPortLocationModel model, PointD anchor)
      {
        this.model = model;
        Anchor = anchor;
      }

      /// <summary>Written to markup as the <see cref="Markup.AnchoredParameterExtension"/> that reads it back.</summary>
      System.Windows.Markup.MarkupExtension Markup.IMarkupProvider.ProvideExtension(System.ComponentModel.ITypeDescriptorContext context)
      {
        return new Markup.AnchoredParameterExtension(Anchor);
      }

      public IPortLocationModel Model
      {
        get { return model; }
      }

      public bool Supports(IPortOwner portOwner)
      {
        return true;
      }

      public object Clone()
      {
        return this;
      }
    }

    private sealed class LocationParameter : IPortLocationModelParameter
    {
      private readonly IPortLocationModel model;
      internal readonly IPoint Location;

      internal LocationParameter(IPortLocationModel model, IPoint location)
      {
        this.model = model;
        Location = location;
      }

      public IPortLocationModel Model
      {
        get { return model; }
      }

      public bool Supports(IPortOwner portOwner)
      {
        return true;
      }

      public object Clone()
      {
        return this;
      }
    }
  }
}
