using System;
using System.Collections.Generic;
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
  /// The edge label models: the architecture diagram puts a reference's weight on its edge with the rotated slider
  /// model; GraphML's default edge label model places a label at nine positions beside its edge; a rotating edge
  /// label's markup places it on its edge.
  /// </summary>
  public class EdgeLabelModelTests
  {
    [Test]
    public void AWeightLabelSitsBesideTheMiddleOfItsSegment()
    {
      // Source (0,0), a bend at (100,0), target (100,100): segment 1 runs down, its right side is toward -x.
      var edge = new Edge(new PointD(0, 0), new PointD(100, 100), new PointD(100, 0));
      var model = new RotatedSliderEdgeLabelModel { Distance = 10, AutoRotationEnabled = false, Angle = 0 };

      IOrientedAnchor layout = Layout(model.CreateDefaultParameter(1, 0.5), new Label(edge));
      Assert.That(layout.UpX, Is.EqualTo(0).Within(1e-9));
      Assert.That(layout.UpY, Is.EqualTo(-1).Within(1e-9));
      Assert.That(layout.AnchorX + layout.Width / 2, Is.EqualTo(90).Within(1e-9));
      Assert.That(layout.AnchorY - layout.Height / 2, Is.EqualTo(50).Within(1e-9));

      // Past the last segment the last one is taken; turned along it, its up direction is the segment's left (+x).
      model.AutoRotationEnabled = true;
      layout = Layout(model.CreateDefaultParameter(5, 0.5), new Label(edge));
      Assert.That(layout.UpX, Is.EqualTo(1).Within(1e-9));
      Assert.That(layout.UpY, Is.EqualTo(0).Within(1e-9));
    }

    [Test]
    public void NinePositionsPlaceALabelAboveOrBelowItsEdgesMiddleOrEnds()
    {
      // A label 20 by 10, 10 (the default distance) off a horizontal edge from (0,0) to (100,0), upright.
      var edge = new Edge(new PointD(0, 0), new PointD(100, 0));

      IOrientedAnchor centerAbove = Layout(NinePositionsEdgeLabelModel.CenterAbove, new Label(edge));
      Assert.That(centerAbove.AnchorX + centerAbove.Width / 2, Is.EqualTo(50).Within(1e-9));
      Assert.That(centerAbove.AnchorY, Is.EqualTo(-10).Within(1e-9));

      IOrientedAnchor targetBelow = Layout(NinePositionsEdgeLabelModel.TargetBelow, new Label(edge));
      Assert.That(targetBelow.AnchorX + targetBelow.Width / 2, Is.EqualTo(100).Within(1e-9));
      Assert.That(targetBelow.AnchorY - targetBelow.Height, Is.EqualTo(10).Within(1e-9));

      IOrientedAnchor sourceCentered = Layout(NinePositionsEdgeLabelModel.SourceCentered, new Label(edge));
      Assert.That(sourceCentered.AnchorX + sourceCentered.Width / 2, Is.EqualTo(0).Within(1e-9));
      Assert.That(sourceCentered.AnchorY - sourceCentered.Height / 2, Is.EqualTo(0).Within(1e-9));
    }

    [Test]
    public void ARotatingLabelParameterReadFromMarkupWithoutAModelSitsOnItsEdge()
    {
      // No Model in the markup: the parameter is made by a rotating edge label model all the same, here at a quarter of
      // the edge from (0,0) to (100,0), centered on it.
      var extension = new RotatingEdgeLabelModelParameterExtension { Ratio = 0.25 };
      var parameter = (ILabelModelParameter) extension.ProvideValue(null);

      IOrientedAnchor layout = Layout(parameter, new Label(new Edge(new PointD(0, 0), new PointD(100, 0))));
      Assert.That(layout.AnchorX + layout.Width / 2, Is.EqualTo(25).Within(1e-9));
      Assert.That(layout.AnchorY - layout.Height / 2, Is.EqualTo(0).Within(1e-9));
    }

    private static IOrientedAnchor Layout(ILabelModelParameter parameter, ILabel label)
    {
      return parameter.Model.GetGeometry(parameter, label);
    }

    internal sealed class Port : IPort
    {
      private readonly PointD location;
      public Port(PointD location) { this.location = location; }
      public IPortOwner Owner { get { return null; } }
      public IPoint Location { get { return location; } }
      public IPortStyle Style { get { return null; } }
      public IPortLocationModelParameter LocationModelParameter { get { return null; } }
      public object Tag { get; set; }
      public object Lookup(Type type) { return null; }
    }

    internal sealed class Bend : IBend
    {
      private readonly PointD location;
      public Bend(IEdge owner, PointD location) { Owner = owner; this.location = location; }
      public IEdge Owner { get; private set; }
      public IPoint Location { get { return location; } }
      public object Tag { get; set; }
      public object Lookup(Type type) { return null; }
    }

    internal sealed class Edge : IEdge
    {
      private readonly List<IBend> bends = new List<IBend>();

      public Edge(PointD source, PointD target, params PointD[] bendLocations)
      {
        SourcePort = new Port(source);
        TargetPort = new Port(target);
        foreach (PointD location in bendLocations)
          bends.Add(new Bend(this, location));
      }

      public IListEnumerable<IBend> Bends { get { return new WrappedListEnumerable<IBend>(bends); } }
      public IPort SourcePort { get; private set; }
      public IPort TargetPort { get; private set; }
      public IEdgeStyle Style { get { return null; } }
      public IListEnumerable<IPort> Ports { get { return null; } }
      public IListEnumerable<ILabel> Labels { get { return null; } }
      public object Tag { get; set; }
      public object Lookup(Type type) { return null; }
    }

    private sealed class Label : ILabel
    {
      private readonly IEdge owner;
      public Label(IEdge owner) { this.owner = owner; }
      public IOrientedAnchor Layout { get { return null; } }
      public ILabelStyle Style { get { return null; } }
      public SizeD PreferredSize { get { return new SizeD(20, 10); } }
      public ILabelOwner Owner { get { return owner; } }
      public string Text { get { return "3"; } }
      public ILabelModelParameter LabelModelParameter { get { return null; } }
      public object Tag { get; set; }
      public object Lookup(Type type) { return null; }
    }
  }
}
