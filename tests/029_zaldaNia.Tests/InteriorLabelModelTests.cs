using System;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Tests
{
  /// <summary>
  /// The diagrams place a node's label inside the node with the interior label model: a label at the north east sits in
  /// the node's top right corner, one at the center is centered on the node, whatever the node's position; a stripe's
  /// label keeps its model's insets within its strip; a generic model made by markup with a default parameter places
  /// the label there; a free label turned about the node's center keeps its corner there.
  /// </summary>
  public class InteriorLabelModelTests
  {
    [Test]
    public void ALabelIsPlacedInsideItsNodeAtItsPosition()
    {
      var node = new Node(new RectD(100, 200, 80, 40));

      RectD northEast = Bounds(InteriorLabelModel.NorthEast, new Label(node, new SizeD(20, 10)));
      Assert.That(northEast.X, Is.EqualTo(160).Within(1e-9));
      Assert.That(northEast.Y, Is.EqualTo(200).Within(1e-9));
      Assert.That(northEast.Width, Is.EqualTo(20).Within(1e-9));
      Assert.That(northEast.Height, Is.EqualTo(10).Within(1e-9));

      RectD center = Bounds(InteriorLabelModel.Center, new Label(node, new SizeD(20, 10)));
      Assert.That(center.CenterX, Is.EqualTo(140).Within(1e-9));
      Assert.That(center.CenterY, Is.EqualTo(220).Within(1e-9));
    }

    [Test]
    public void AStripeLabelKeepsTheModelsInsetsWithinItsStrip()
    {
      var node = new Node(new RectD(0, 0, 100, 50));
      var model = new StretchStripeLabelModel { Insets = new InsetsD(2) };

      // East: turned a quarter, the label runs down the right strip from 2 below the top to 2 above the bottom.
      IOrientedAnchor east = model.GetGeometry(model.CreateParameter(StretchStripeLabelModel.Position.East), new Label(node, new SizeD(30, 10)));
      Assert.That(east.AnchorY, Is.EqualTo(2).Within(1e-9));
      Assert.That(east.Width, Is.EqualTo(46).Within(1e-9));

      // South: the label's bottom sits the bottom inset above the node's bottom edge.
      RectD south = Bounds(model.CreateParameter(StretchStripeLabelModel.Position.South), new Label(node, new SizeD(30, 10)));
      Assert.That(south.Y, Is.EqualTo(42).Within(1e-9));
      Assert.That(south.Height, Is.EqualTo(6).Within(1e-9));
    }

    [Test]
    public void AGenericModelMadeWithADefaultParameterPlacesTheLabelThere()
    {
      var node = new Node(new RectD(100, 200, 80, 40));
      var model = (ILabelModel) new GenericModelExtension(InteriorLabelModel.NorthEast).ProvideValue(null);

      RectD northEast = Bounds(model.CreateParameter2(), new Label(node, new SizeD(20, 10)));
      Assert.That(northEast.X, Is.EqualTo(160).Within(1e-9));
      Assert.That(northEast.Y, Is.EqualTo(200).Within(1e-9));
    }

    [Test]
    public void AFreeLabelTurnedAboutTheNodeCenterKeepsItsUpperLeftCornerThere()
    {
      // Turned a quarter (up to +x), the label's upper left corner stays on the node's center (140,220): the anchor
      // lies its height (10) against the up direction.
      var node = new Node(new RectD(100, 200, 80, 40));
      ILabelModelParameter parameter = FreeNodeLabelModel.Instance.CreateCenterAnchoredParameter(PointD.Origin, Math.PI / 2);

      IOrientedAnchor layout = parameter.Model.GetGeometry(parameter, new Label(node, new SizeD(20, 10)));
      Assert.That(layout.UpX, Is.EqualTo(1).Within(1e-9));
      Assert.That(layout.AnchorX, Is.EqualTo(130).Within(1e-9));
      Assert.That(layout.AnchorY, Is.EqualTo(220).Within(1e-9));
    }

    // The label's box, read from its oriented layout (anchor at the lower left, upright).
    private static RectD Bounds(ILabelModelParameter parameter, ILabel label)
    {
      IOrientedAnchor layout = parameter.Model.GetGeometry(parameter, label);
      return new RectD(layout.AnchorX, layout.AnchorY - layout.Height, layout.Width, layout.Height);
    }

    private sealed class Node : INode
    {
      private readonly RectD layout;

      public Node(RectD layout)
      {
        this.layout = layout;
      }

      public IRectangle Layout { get { return layout; } }
      public INodeStyle Style { get { return null; } }
      public IListEnumerable<IPort> Ports { get { return null; } }
      public IListEnumerable<ILabel> Labels { get { return null; } }
      public object Tag { get; set; }
      public object Lookup(Type type) { return null; }
    }

    private sealed class Label : ILabel
    {
      private readonly INode owner;
      private readonly SizeD size;

      public Label(INode owner, SizeD size)
      {
        this.owner = owner;
        this.size = size;
      }

      public IOrientedAnchor Layout { get { return null; } }
      public ILabelStyle Style { get { return null; } }
      public SizeD PreferredSize { get { return size; } }
      public ILabelOwner Owner { get { return owner; } }
      public string Text { get { return "label"; } }
      public ILabelModelParameter LabelModelParameter { get { return null; } }
      public object Tag { get; set; }
      public object Lookup(Type type) { return null; }
    }
  }
}
