using System.Collections.Generic;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.UI.Animation;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Tests
{
  /// <summary>
  /// The morph of the animated layout run (the runner itself needs the canvas control, which does not load under Mono):
  /// the graph moves from its layout to the one the layouter computed.
  /// </summary>
  public class LayoutMorphTests
  {
    /// <summary>A computed layout: node boxes and edge paths by item, no labels.</summary>
    private sealed class ComputedLayout : ILayoutDataProvider
    {
      public readonly Dictionary<object, INodeLayout> Nodes = new Dictionary<object, INodeLayout>();
      public readonly Dictionary<object, IEdgeLayout> Edges = new Dictionary<object, IEdgeLayout>();
      public INodeLayout GetNodeLayout(object node) { return Nodes[node]; }
      public IEdgeLayout GetEdgeLayout(object edge) { return Edges[edge]; }
      public INodeLabelLayout[] GetNodeLabelLayouts(object node) { return new INodeLabelLayout[0]; }
      public IEdgeLabelLayout[] GetEdgeLabelLayouts(object edge) { return new IEdgeLabelLayout[0]; }
      public zaldaNia.jalsaTro.Util.Geom.Rectangle GetBounds() { return null; }
    }

    [Test]
    public void TheMorphMovesNodesBendsAndPortsFromTheirLayoutToTheComputedOne()
    {
      var graph = new DefaultGraph();
      INode a = graph.CreateNode(new RectD(0, 0, 30, 30));
      INode b = graph.CreateNode(new RectD(100, 0, 30, 30));
      IEdge edge = graph.CreateEdge(a, b);
      var layout = new ComputedLayout();
      layout.Nodes[a] = new NodeLayout(0, 0, 30, 30);
      layout.Nodes[b] = new NodeLayout(100, 200, 30, 30);
      var path = new EdgeLayoutData();
      path.AddPoint(15, 100);
      path.AddPoint(115, 100);
      path.TargetPoint = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(0, -15);
      layout.Edges[edge] = path;

      var morph = new LayoutMorphAnimation(graph, layout, System.TimeSpan.FromSeconds(1));
      morph.Initialize();
      morph.Update(0.5);
      Assert.That(new[] { b.Layout.X, b.Layout.Y }, Is.EqualTo(new[] { 100.0, 100 }));
      morph.Update(1);
      morph.Finish();

      Assert.That(new[] { b.Layout.X, b.Layout.Y }, Is.EqualTo(new[] { 100.0, 200 }));
      Assert.That(new[] { edge.Bends[0].Location.X, edge.Bends[0].Location.Y, edge.Bends[1].Location.X }, Is.EqualTo(new[] { 15.0, 100, 115 }));
      // The target end, given relative to b's new centre, sits on b's top side.
      Assert.That(new[] { edge.TargetPort.Location.X, edge.TargetPort.Location.Y }, Is.EqualTo(new[] { 115.0, 200 }).Within(1e-9));
    }
  }
}
