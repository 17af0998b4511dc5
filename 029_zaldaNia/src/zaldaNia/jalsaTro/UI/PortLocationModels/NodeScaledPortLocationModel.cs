using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.PortLocationModels
{
  /// <summary>
  /// Places a port on a node relative to the node's center, its offset scaled by the node's size
  /// (an offset of (0.5, 0.5) is the lower right corner), so the port follows the node when it is
  /// moved or resized.
  /// </summary>
  public sealed class NodeScaledPortLocationModel : IPortLocationModel
  {
    /// <summary>The shared instance.</summary>
    public static readonly NodeScaledPortLocationModel Instance = new NodeScaledPortLocationModel();

    /// <summary>The parameter that places a port at the center of its node.</summary>
    public static readonly IPortLocationModelParameter NodeCenterAnchored = Instance.CreateScaledParameter(PointD.Origin);

    private NodeScaledPortLocationModel()
    {
    }

    /// <summary>
    /// A parameter placing the port at the node's center plus <paramref name="offset"/> times the node's
    /// width and height.
    /// </summary>
    public IPortLocationModelParameter CreateScaledParameter(PointD offset)
    {
      return new ScaledParameter(this, offset);
    }

    /// <summary>
    /// A parameter placing the port at <paramref name="offset"/> from the center of <paramref name="node"/>
    /// as it is now, kept in proportion when the node is resized.
    /// </summary>
    public IPortLocationModelParameter CreateOffsetParameter(INode node, PointD offset)
    {
      IRectangle layout = node.Layout;
      return CreateScaledParameter(new PointD(
          layout.Width > 0 ? offset.X / layout.Width : 0,
          layout.Height > 0 ? offset.Y / layout.Height : 0));
    }

    /// <inheritdoc />
    public PointD GetLocation(IPort port, IPortLocationModelParameter parameter)
    {
      PointD offset = ((ScaledParameter) parameter).Offset;
      INode node = port.Owner as INode;
      if (node == null)
      {
        return PointD.Origin;
      }
      IRectangle layout = node.Layout;
      return new PointD(layout.X + layout.Width * (0.5 + offset.X), layout.Y + layout.Height * (0.5 + offset.Y));
    }

    /// <inheritdoc />
    public IPortLocationModelParameter CreateParameter(IPortOwner portOwner, PointD location)
    {
      INode node = portOwner as INode;
      if (node == null)
      {
        return NodeCenterAnchored;
      }
      IRectangle layout = node.Layout;
      return CreateOffsetParameter(node, new PointD(location.X - (layout.X + layout.Width * 0.5), location.Y - (layout.Y + layout.Height * 0.5)));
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

    internal sealed class ScaledParameter : IPortLocationModelParameter, Markup.IMarkupProvider
    {
      private readonly IPortLocationModel model;
      internal readonly PointD Offset;

      internal ScaledParameter(IPortLocationModel model, PointD offset)
      {
        this.model = model;
        Offset = offset;
      }

      /// <summary>Written to markup as the <see cref="Markup.NodeScaledParameterExtension"/> that reads it back: its scaled offset from the node's center.</summary>
      System.Windows.Markup.MarkupExtension Markup.IMarkupProvider.ProvideExtension(System.ComponentModel.ITypeDescriptorContext context)
      {
        return new Markup.NodeScaledParameterExtension(Offset);
      }

      public IPortLocationModel Model
      {
        get { return model; }
      }

      public bool Supports(IPortOwner portOwner)
      {
        return portOwner is INode;
      }

      public object Clone()
      {
        return this;
      }
    }
  }
}
