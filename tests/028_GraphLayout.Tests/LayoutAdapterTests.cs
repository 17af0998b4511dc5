using System.Collections.Generic;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.Tests
{
  /// <summary>
  /// A layout on the canvas's graph: the adapter shows the graph to the layout algorithms and writes their layout back;
  /// the layouter itself runs on the layout library's graph, which checks its licence when it is made.
  /// </summary>
  public class LayoutAdapterTests
  {
    private sealed class RecordingLayouter : ILayoutStage
    {
      public readonly List<int> NodeCounts = new List<int>();
      public bool Fails;
      public bool CanLayout(LayoutGraph graph) { return true; }
      public void PerformLayout(LayoutGraph graph)
      {
        NodeCounts.Add(graph.N);
        if (Fails) throw new System.InvalidOperationException("layout failed");
      }
    }

    private static List<object> ToList(IIterator iterator)
    {
      var result = new List<object>();
      while (iterator.HasNext) result.Add(iterator.Next());
      return result;
    }

    [Test]
    public void ALayouterAppliedToTheCanvasGraphRunsBehindTheLayoutGraphsLicenceCheckAsOneUndoableEdit()
    {
      var graph = new DefaultGraph { UndoEngineEnabled = true };
      INode a = graph.CreateNode(new RectD(0, 0, 30, 30));
      INode b = graph.CreateNode(new RectD(100, 0, 30, 30));
      graph.CreateEdge(a, b);
      var engine = (zaldaNia.Support.UndoEngine) graph.Lookup(typeof(zaldaNia.Support.UndoEngine));
      engine.Clear();
      var layouter = new RecordingLayouter();

      layouter.ApplyLayoutTo(graph);

      // The layouter ran once, on a layout graph that lists no node without a licence; the canvas keeps its layout.
      Assert.That(layouter.NodeCounts, Is.EqualTo(new[] { 0 }));
      Assert.That(new[] { b.Layout.X, b.Layout.Y, b.Layout.Width }, Is.EqualTo(new[] { 100.0, 0, 30 }));
      Assert.That(new object[] { engine.CanUndo(), engine.UndoName }, Is.EqualTo(new object[] { true, "Layout" }));
    }

    [Test]
    public void AFailedLayoutIsCancelledAndItsExceptionPassedOn()
    {
      var graph = new DefaultGraph { UndoEngineEnabled = true };
      graph.CreateNode(new RectD(0, 0, 30, 30));
      var engine = (zaldaNia.Support.UndoEngine) graph.Lookup(typeof(zaldaNia.Support.UndoEngine));
      engine.Clear();

      Assert.Throws<System.InvalidOperationException>(() => GraphLayoutAlgorithm.ApplyLayout(graph, new RecordingLayouter { Fails = true }));
      Assert.That(engine.CanUndo(), Is.False);
    }

    [Test]
    public void TheAdapterListsTheCanvasGraphToTheAlgorithmsAndWritesTheirNodeLayoutsBack()
    {
      var graph = new DefaultGraph();
      INode a = graph.CreateNode(new RectD(0, 0, 30, 30));
      INode b = graph.CreateNode(new RectD(100, 0, 30, 30));
      IEdge edge = graph.CreateEdge(a, b);

      var adapter = new zaldaNia.jalsaTro.UI.Model.LayoutGraphAdapter(graph);

      Assert.That(ToList(adapter.GetNodeObjects()), Is.EqualTo(new object[] { a, b }));
      Assert.That(ToList(adapter.GetEdgeObjects()), Is.EqualTo(new object[] { edge }));
      Assert.That(new[] { adapter.GetSource(edge), adapter.GetTarget(edge) }, Is.EqualTo(new object[] { a, b }));
      adapter.GetNodeLayout(b).SetLocation(200, 50);
      Assert.That(new[] { b.Layout.X, b.Layout.Y }, Is.EqualTo(new[] { 200.0, 50 }));
    }
    [Test]
    public void TheGraphsTagMapsAndTheSelectionReachTheAlgorithmsAsDataProviders()
    {
      var graph = new DefaultGraph();
      INode a = graph.CreateNode(new RectD(0, 0, 30, 30));
      INode b = graph.CreateNode(new RectD(100, 0, 30, 30));
      var hints = new zaldaNia.Canvas.Model.DefaultKeyMap<object, object>();
      hints[a] = "first";
      graph.Tags.SetMapper<object, object>("hints", hints);
      var selection = new zaldaNia.Canvas.Model.DefaultSelectionModel<zaldaNia.Canvas.Model.IModelItem>();
      selection.SetSelected(b, true);

      var adapter = new zaldaNia.jalsaTro.UI.Model.LayoutGraphAdapter(graph, selection);

      Assert.That(adapter.DataProviderKeys, Does.Contain("hints"));
      Assert.That(adapter.GetDataProvider("hints").Get(a), Is.EqualTo("first"));
      var selected = adapter.GetDataProvider(LayouterKeys.SelectedNodesDpKey);
      Assert.That(new[] { selected.GetBool(a), selected.GetBool(b) }, Is.EqualTo(new[] { false, true }));
    }
    [Test]
    public void ANodeLabelsModelPlacesTheLabelWhereTheLayoutPutsItsNode()
    {
      var graph = new DefaultGraph();
      INode a = graph.CreateNode(new RectD(0, 0, 30, 30));
      INode b = graph.CreateNode(new RectD(100, 50, 30, 30));
      ILabel label = graph.AddLabel(a, "label");

      var adapter = new zaldaNia.jalsaTro.UI.Model.LayoutGraphAdapter(graph);
      INodeLabelLayout labelLayout = adapter.GetNodeLabelLayouts(a)[0];
      var box = labelLayout.LabelModel.CalculateLabelBox(
        new zaldaNia.jalsaTro.Algorithms.Geometry.Dimension2D(label.PreferredSize.Width, label.PreferredSize.Height),
        adapter.GetNodeLayout(b), labelLayout.LabelModel.DefaultParameter);

      // The label stands at b's place as it stands at a's.
      Assert.That(new[] { box.AnchorX, box.AnchorY }, Is.EqualTo(new[] { label.Layout.AnchorX + 100, label.Layout.AnchorY + 50 }).Within(1e-9));
    }
  }
}
