using System.IO;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.GraphML;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Tests
{
  /// <summary>
  /// GraphML as the graph control loads a graph through its handler: reading replaces the graph's content unless told to
  /// add to it; a document that is no GraphML, or an edge to a node that the document lacks, is refused.
  /// </summary>
  public class GraphMLTests
  {
    private const string TwoNodes = "<graphml xmlns='http://graphml.graphdrawing.org/xmlns'><graph id='G' edgedefault='directed'>" +
      "<node id='n0'/><node id='n1'/><edge id='e0' source='n0' target='n1'/></graph></graphml>";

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
