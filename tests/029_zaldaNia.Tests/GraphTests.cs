using System;
using System.Linq;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Tests
{
  /// <summary>
  /// The graph as a diagram builds it: nodes with the default styles, an edge between their ports, labels and a bend, and a
  /// node made a child of a group through the graph's grouping.
  /// </summary>
  public class GraphTests
  {
    [Test]
    public void NodesEdgesLabelsAndBendsMakeTheGraph()
    {
      var graph = new DefaultGraph();
      INode source = graph.CreateNode(new RectD(0, 0, 30, 30));
      INode target = graph.CreateNode(new RectD(100, 0, 30, 30));
      IEdge edge = graph.CreateEdge(source, target);
      ILabel label = graph.AddLabel(source, "Source");
      graph.AddLabel(edge, "uses");
      IBend bend = graph.AddBend(edge, new PointD(50, 60));
      graph.SetBounds(target, new RectD(200, 0, 40, 40));

      Assert.That(graph.Nodes, Is.EquivalentTo(new[] { source, target }));
      Assert.That(edge.SourcePort.Owner, Is.SameAs(source));
      Assert.That(edge.TargetPort.Owner, Is.SameAs(target));
      Assert.That(edge.TargetPort.Location.X, Is.EqualTo(220), "the default port sits at its node's centre, also when the node moves");
      Assert.That(label.Text, Is.EqualTo("Source"));
      Assert.That(label.PreferredSize.Width, Is.GreaterThan(graph.AddLabel(target, "T").PreferredSize.Width), "a label is sized by its text");
      Assert.That(edge.Labels.Single().Text, Is.EqualTo("uses"));
      Assert.That(edge.Bends.Single(), Is.SameAs(bend));
      Assert.That(bend.Location.Y, Is.EqualTo(60));
    }

    [Test]
    public void AChildMadeOfAGroupGrowsTheGroupAroundIt()
    {
      var graph = new DefaultGraph { GroupingSupported = true };
      IGroupingSupport grouping = graph.GetGraphHierarchy();
      INode group = graph.CreateNode(new RectD(0, 0, 100, 100));
      INode child = graph.CreateNode(new RectD(150, 150, 30, 30));

      grouping.SetParent(child, group);

      Assert.That(grouping.Hierarchy.GetParent(child), Is.SameAs(group));
      Assert.That(grouping.Hierarchy.GetChildren(group), Is.EqualTo(new[] { child }));
      RectD bounds = group.Layout.ToRectD();
      Assert.That(bounds.X, Is.EqualTo(0));
      Assert.That(bounds.X + bounds.Width, Is.GreaterThanOrEqualTo(180));
      Assert.That(bounds.Y + bounds.Height, Is.GreaterThanOrEqualTo(180));
    }

    [Test]
    public void AParentFromAnotherGraphIsRefused()
    {
      var graph = new DefaultGraph { GroupingSupported = true };
      INode child = graph.CreateNode(new RectD(0, 0, 30, 30));
      INode stranger = new DefaultGraph().CreateNode(new RectD(0, 0, 30, 30));

      Assert.Throws<ArgumentException>(() => graph.GetGraphHierarchy().SetParent(child, stranger));
      IHierarchy<INode> hierarchy = graph.GetGraphHierarchy().Hierarchy;
      Assert.That(hierarchy.GetParent(child), Is.SameAs(hierarchy.Root));
    }

    [Test]
    public void RemovingAGroupKeepsItsChildrenInTheGroupsParent()
    {
      var graph = new DefaultGraph { GroupingSupported = true };
      IGroupingSupport grouping = graph.GetGraphHierarchy();
      INode outer = graph.CreateNode(new RectD(0, 0, 300, 300));
      INode inner = graph.CreateNode(new RectD(10, 10, 100, 100));
      INode child = graph.CreateNode(new RectD(20, 20, 30, 30));
      grouping.SetParent(inner, outer);
      grouping.SetParent(child, inner);

      graph.Remove(inner);

      Assert.That(graph.Contains(child), Is.True);
      Assert.That(grouping.Hierarchy.GetParent(child), Is.SameAs(outer));
    }
  }
}
