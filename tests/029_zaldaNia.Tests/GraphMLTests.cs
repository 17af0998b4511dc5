using System.IO;
using System.Linq;
using System.Windows.Media;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.GraphML;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Tests
{
  /// <summary>
  /// GraphML as the graph control saves and loads a graph through its handler: a graph written to XML and read into a new
  /// graph gives the same nodes, group structure, edges, labels and bends, and a style's set values, and a group collapsed in the folded
  /// view comes back collapsed; reading replaces the graph's content unless told to add to
  /// it; a document that is no GraphML, or an edge to a node that the document lacks, is refused.
  /// </summary>
  public class GraphMLTests
  {
    private const string TwoNodes = "<graphml xmlns='http://graphml.graphdrawing.org/xmlns'><graph id='G' edgedefault='directed'>" +
      "<node id='n0'/><node id='n1'/><edge id='e0' source='n0' target='n1'/></graph></graphml>";

    [Test]
    public void AWrittenGraphIsReadBackWithItsGroupEdgeLabelsAndBend()
    {
      var graph = new DefaultGraph { GroupingSupported = true };
      INode group = graph.CreateNode(new RectD(0, 0, 100, 100));
      INode child = graph.CreateNode(new RectD(10, 10, 30, 30));
      graph.GetGraphHierarchy().SetParent(child, group);
      INode outside = graph.CreateNode(new RectD(200, 0, 30, 30));
      IEdge written = graph.CreateEdge(outside, child);
      graph.AddLabel(child, "child");
      graph.AddLabel(written, "uses");
      graph.AddBend(written, new PointD(150, 50));
      var xml = new StringWriter();

      new GraphMLIOHandler().Write(graph, xml);
      var read = new DefaultGraph { GroupingSupported = true };
      new GraphMLIOHandler().Read(read, new StringReader(xml.ToString()));

      INode NodeAt(double x) => read.Nodes.Single(node => node.Layout.X == x);
      Assert.That(read.Nodes.Select(node => node.Layout.Width), Is.EquivalentTo(new[] { 100d, 30d, 30d }));
      Assert.That(read.GetGraphHierarchy().Hierarchy.GetParent(NodeAt(10)), Is.SameAs(NodeAt(0)));
      IEdge edge = read.Edges.Single();
      Assert.That(edge.SourcePort.Owner, Is.SameAs(NodeAt(200)));
      Assert.That(edge.TargetPort.Owner, Is.SameAs(NodeAt(10)));
      Assert.That(NodeAt(10).Labels.Single().Text, Is.EqualTo("child"));
      Assert.That(edge.Labels.Single().Text, Is.EqualTo("uses"));
      Assert.That(edge.Bends.Single().Location.X, Is.EqualTo(150));
    }

    [Test]
    public void AStylesSetValuesAreReadBack()
    {
      var graph = new DefaultGraph();
      var pen = new Pen(Brushes.Blue, 3);
      graph.CreateNode(new RectD(0, 0, 30, 30), new ShapeNodeStyle { Shape = ShapeNodeShape.Ellipse, Pen = pen, Brush = Brushes.Red }, null);
      var xml = new StringWriter();

      new GraphMLIOHandler().Write(graph, xml);
      var read = new DefaultGraph();
      new GraphMLIOHandler().Read(read, new StringReader(xml.ToString()));

      var style = (ShapeNodeStyle)read.Nodes.Single().Style;
      Assert.That(style.Shape, Is.EqualTo(ShapeNodeShape.Ellipse));
      Assert.That(style.Pen.Thickness, Is.EqualTo(3));
      Assert.That(((SolidColorBrush)style.Pen.Brush).Color, Is.EqualTo(Color.FromRgb(0, 0, 255)));
      Assert.That(((SolidColorBrush)style.Brush).Color, Is.EqualTo(Colors.Red));
    }

    [Test]
    public void AGroupSavedCollapsedInTheFoldedViewIsReadBackCollapsed()
    {
      var master = new DefaultGraph { GroupingSupported = true };
      INode group = master.CreateNode(new RectD(0, 0, 100, 100));
      INode child = master.CreateNode(new RectD(10, 10, 30, 30));
      master.GetGraphHierarchy().SetParent(child, group);
      master.CreateEdge(master.CreateNode(new RectD(200, 0, 30, 30)), child);
      IFoldingView view = new FoldingManager(master).CreateFoldedGraph();
      view.Collapse(view.FindLocalItem(group));
      var xml = new StringWriter();

      new GraphMLIOHandler().Write(view.Graph, xml);
      var readMaster = new DefaultGraph { GroupingSupported = true };
      IFoldingView readView = new FoldingManager(readMaster).CreateFoldedGraph();
      new GraphMLIOHandler().Read(readView.Graph, new StringReader(xml.ToString()));

      Assert.That(readMaster.Nodes.Count, Is.EqualTo(3), "the master graph is read whole");
      INode readGroup = readView.Graph.Nodes.Single(node => node.Layout.X == 0);
      Assert.That(readView.IsExpanded(readGroup), Is.False);
      Assert.That(readView.Graph.Nodes.Count, Is.EqualTo(2));
      Assert.That(readView.Graph.Edges.Single().TargetPort.Owner, Is.SameAs(readGroup));
    }

    [Test]
    public void ReadingReplacesTheGraphUnlessToldToAdd()
    {
      var graph = new DefaultGraph { GroupingSupported = true };
      graph.CreateNode(new RectD(0, 0, 30, 30));
      new GraphMLIOHandler().Read(graph, new StringReader(TwoNodes));
      Assert.That(graph.Nodes.Count, Is.EqualTo(2));

      new GraphMLIOHandler { ClearGraphBeforeRead = false }.Read(graph, new StringReader(TwoNodes));
      Assert.That(graph.Nodes.Count, Is.EqualTo(4));
      Assert.That(graph.Edges.Count, Is.EqualTo(2));
    }

    [Test]
    public void AnEdgeToAMissingNodeOrADocumentWithoutGraphMLIsRefused()
    {
      var graph = new DefaultGraph { GroupingSupported = true };

      Assert.Throws<GraphMLParseException>(() => new GraphMLIOHandler().Read(graph, new StringReader(TwoNodes.Replace("target='n1'", "target='n9'"))));
      Assert.Throws<GraphMLParseException>(() => new GraphMLIOHandler().Read(graph, new StringReader("<notgraphml/>")));
    }
  }
}
