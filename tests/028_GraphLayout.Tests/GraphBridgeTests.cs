using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Tests
{
  /// <summary>
  /// The bridge copies the canvas's graph into the algorithms' graph and hands the canvas's key maps to the
  /// algorithms. The algorithms' graph checks its licence when the bridge makes it: without one it lists none of
  /// the copies, but each copy still maps back to its original.
  /// </summary>
  public class GraphBridgeTests
  {
    [Test]
    public void TheCanvasGraphIsCopiedBehindTheAlgorithmGraphsLicenceCheckAndItsKeyMapsReachTheAlgorithms()
    {
      var graph = new DefaultGraph();
      INode a = graph.CreateNode(new RectD(0, 0, 30, 30));
      INode b = graph.CreateNode(new RectD(100, 0, 30, 30));
      IEdge edge = graph.CreateEdge(a, b);
      var weights = new DefaultKeyMap<INode, double>();
      weights[a] = 2.5;

      var bridge = new GraphBridge(graph);

      Assert.That(new[] { bridge.YGraph.N, bridge.YGraph.E }, Is.EqualTo(new[] { 0, 0 }));
      Assert.That(bridge.GetOriginalNode(bridge.GetYNode(b)), Is.SameAs(b));
      Edge copy = bridge.GetYEdge(edge);
      Assert.That(bridge.GetOriginalEdge(copy), Is.SameAs(edge));
      Assert.That(bridge.GetOriginalNode(copy.Source), Is.SameAs(a));
      Assert.That(bridge.CreateDataProvider(weights).GetDouble(bridge.GetYNode(a)), Is.EqualTo(2.5));

      // An algorithm's result written to its node map lands in the canvas's key map, under the original node.
      var results = new DefaultKeyMap<INode, double>();
      bridge.CreateNodeMap(results).SetDouble(bridge.GetYNode(b), 7);
      Assert.That(results[b], Is.EqualTo(7));
    }
  }
}
