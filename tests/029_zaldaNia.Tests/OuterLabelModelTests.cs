using System.IO;
using System.Linq;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.GraphML;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Tests
{
  /// <summary>
  /// Labels beside their owner: the exterior label model puts a node's label outside the node, the gap set by its
  /// insets, and a label moved beside the node takes the nearest of its positions; the sandwich label model above or below the node at its offset; the free edge label model at a ratio of
  /// the edge and a distance from it, and finds that ratio and distance back from a label's layout; a free label
  /// anchored at a point by its markup follows the point, a fixed one stays; labels placed by
  /// these models are written to GraphML and read back at the same place.
  /// </summary>
  public class OuterLabelModelTests
  {
    private static readonly SizeD LabelSize = new SizeD(20, 10);

    [Test]
    public void AnExteriorLabelSitsOutsideItsNodeAtTheInsets()
    {
      var graph = new DefaultGraph();
      INode node = graph.CreateNode(new RectD(100, 200, 80, 40));
      var model = new ExteriorLabelModel { Insets = new InsetsD(5) };

      RectD north = Bounds(graph.AddLabel(node, model.CreateParameter(ExteriorLabelModel.Position.North), NoStyle, "n", LabelSize, null));
      Assert.That(north.CenterX, Is.EqualTo(140).Within(1e-9));
      Assert.That(north.Y + north.Height, Is.EqualTo(195).Within(1e-9));

      RectD east = Bounds(graph.AddLabel(node, model.CreateParameter(ExteriorLabelModel.Position.East), NoStyle, "e", LabelSize, null));
      Assert.That(east.X, Is.EqualTo(185).Within(1e-9));
      Assert.That(east.CenterY, Is.EqualTo(220).Within(1e-9));
    }

    [Test]
    public void ALabelMovedBesideItsNodeTakesTheNearestOfTheExteriorPositions()
    {
      var graph = new DefaultGraph();
      INode node = graph.CreateNode(new RectD(100, 200, 80, 40));
      var model = new ExteriorLabelModel { Insets = new InsetsD(5) };
      ILabel label = graph.AddLabel(node, model.CreateParameter(ExteriorLabelModel.Position.North), NoStyle, "n", LabelSize, null);
      IOrientedAnchor west = model.GetGeometry(model.CreateParameter(ExteriorLabelModel.Position.West), label);
      var dropped = new OrientedRectangle2(west.AnchorX - 3, west.AnchorY + 4, west.Width, west.Height, 0, -1);

      var factory = (ILabelParameterFactory) model.Lookup(typeof(ILabelParameterFactory));
      ILabelModelParameter found = factory.CreateLabelParameter(label, model, dropped);

      Assert.That(Bounds(model.GetGeometry(found, label)), Is.EqualTo(Bounds(west)));
    }

    [Test]
    public void ASandwichLabelSitsAboveOrBelowItsNode()
    {
      var graph = new DefaultGraph();
      INode node = graph.CreateNode(new RectD(100, 200, 80, 40));
      var model = new SandwichLabelModel { YOffset = 3 };

      RectD north = Bounds(graph.AddLabel(node, model.GetNorthParameter(), NoStyle, "n", LabelSize, null));
      Assert.That(north.CenterX, Is.EqualTo(140).Within(1e-9));
      Assert.That(north.Y + north.Height, Is.EqualTo(197).Within(1e-9));

      RectD south = Bounds(graph.AddLabel(node, model.GetSouthParameter(), NoStyle, "s", LabelSize, null));
      Assert.That(south.Y, Is.EqualTo(243).Within(1e-9));
    }

    [Test]
    public void AFreeEdgeLabelIsPlacedAlongItsEdgeAndItsParameterFoundBackFromItsLayout()
    {
      var graph = new DefaultGraph();
      IEdge edge = graph.CreateEdge(graph.CreateNode(new RectD(-10, -10, 20, 20)), graph.CreateNode(new RectD(90, -10, 20, 20)));
      ILabel label = graph.AddLabel(edge, FreeEdgeLabelModel.Instance.CreateParameter(0.25, 10, 0), NoStyle, "e", LabelSize, null);

      IOrientedAnchor layout = label.LabelModelParameter.Model.GetGeometry(label.LabelModelParameter, label);
      PointD center = layout.GetCenter();
      Assert.That(center.X, Is.EqualTo(25).Within(1e-9));
      Assert.That(center.Y, Is.EqualTo(10).Within(1e-9));

      ILabelModelParameter found = FreeEdgeLabelModel.Instance.CreateLabelParameter(label, FreeEdgeLabelModel.Instance, layout);
      PointD again = found.Model.GetGeometry(found, label).GetCenter();
      Assert.That(again.X, Is.EqualTo(25).Within(1e-9));
      Assert.That(again.Y, Is.EqualTo(10).Within(1e-9));
    }

    [Test]
    public void ALabelAnchoredByItsMarkupFollowsItsPointWhileAFixedOneStays()
    {
      var graph = new DefaultGraph();
      INode node = graph.CreateNode(new RectD(0, 0, 30, 30));
      var point = new Point(100, 50);
      var anchored = (ILabelModelParameter) new AnchoredLabelModelParameterExtension(point, 0).ProvideValue(null);
      var fixedAt = (ILabelModelParameter) new FixedLabelModelParameterExtension(new PointD(point.X, point.Y), 0).ProvideValue(null);
      ILabel follows = graph.AddLabel(node, anchored, NoStyle, "follows", LabelSize, null);
      ILabel stays = graph.AddLabel(node, fixedAt, NoStyle, "stays", LabelSize, null);

      point.X = 120;

      Assert.That(Bounds(follows).X, Is.EqualTo(120).Within(1e-9));
      Assert.That(Bounds(follows).Y + LabelSize.Height, Is.EqualTo(50).Within(1e-9));
      Assert.That(Bounds(stays).X, Is.EqualTo(100).Within(1e-9));
    }

    [Test]
    public void LabelsPlacedByTheseModelsAreReadBackFromGraphMLAtTheSamePlace()
    {
      var graph = new DefaultGraph();
      INode source = graph.CreateNode(new RectD(0, 0, 30, 30));
      IEdge edge = graph.CreateEdge(source, graph.CreateNode(new RectD(200, 0, 30, 30)));
      graph.AddLabel(source, ExteriorLabelModel.South, NoStyle, "below", LabelSize, null);
      graph.AddLabel(source, SandwichLabelModel.North, NoStyle, "above", LabelSize, null);
      graph.AddLabel(edge, FreeEdgeLabelModel.Instance.CreateParameter(0.75, -8, 0), NoStyle, "free", LabelSize, null);
      var xml = new StringWriter();

      new GraphMLIOHandler().Write(graph, xml);
      var read = new DefaultGraph();
      new GraphMLIOHandler().Read(read, new StringReader(xml.ToString()));

      foreach (ILabel written in graph.Nodes.SelectMany(node => node.Labels).Concat(graph.Edges.SelectMany(e => e.Labels)))
      {
        ILabel back = read.Nodes.SelectMany(node => node.Labels).Concat(read.Edges.SelectMany(e => e.Labels)).Single(l => l.Text == written.Text);
        Assert.That(back.LabelModelParameter.Model.GetType(), Is.EqualTo(written.LabelModelParameter.Model.GetType()), written.Text);
        Assert.That(Bounds(back), Is.EqualTo(Bounds(written)), written.Text);
      }
    }

    // The labels draw nothing: only their place is looked at.
    private static ILabelStyle NoStyle
    {
      get { return VoidLabelStyle.Instance; }
    }

    // The label's box, read from its oriented layout (anchor at the lower left, upright).
    private static RectD Bounds(ILabel label)
    {
      return Bounds(label.LabelModelParameter.Model.GetGeometry(label.LabelModelParameter, label));
    }

    private static RectD Bounds(IOrientedAnchor layout)
    {
      return new RectD(layout.AnchorX, layout.AnchorY - layout.Height, layout.Width, layout.Height);
    }
  }
}
