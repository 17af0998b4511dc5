using System;
using System.Linq;
using NUnit.Framework;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.Tests
{
  /// <summary>
  /// A graph with grouping under a folding manager, as the diagrams show it: the folded view shows the master graph;
  /// collapsing a group hides its children, and an edge to a hidden child is shown as a dummy edge that ends at the
  /// group; expanding the group brings the child and its own edge back. The master graph keeps every item throughout.
  /// </summary>
  public class FoldingTests
  {
    private DefaultGraph myMaster;
    private INode myGroup;
    private INode myChild;
    private INode myOutside;
    private IEdge myEdge;

    [SetUp]
    public void CreateGroupedGraph()
    {
      myMaster = new DefaultGraph { GroupingSupported = true };
      myGroup = myMaster.CreateNode(new RectD(0, 0, 100, 100));
      myChild = myMaster.CreateNode(new RectD(10, 10, 30, 30));
      myMaster.GetGraphHierarchy().SetParent(myChild, myGroup);
      myOutside = myMaster.CreateNode(new RectD(200, 0, 30, 30));
      myEdge = myMaster.CreateEdge(myOutside, myChild);
    }

    [Test]
    public void CollapsingAGroupHidesItsChildAndEndsTheChildsEdgeAtTheGroup()
    {
      IFoldingView view = new FoldingManager(myMaster).CreateFoldedGraph();
      Assert.That(view.Graph.Nodes.Count, Is.EqualTo(3));

      view.Collapse(view.FindLocalItem(myGroup));

      INode localGroup = view.FindLocalItem(myGroup);
      Assert.That(view.IsExpanded(localGroup), Is.False);
      Assert.That(view.FindLocalItem(myChild), Is.Null);
      Assert.That(view.Graph.Nodes.Count, Is.EqualTo(2));
      IEdge dummy = view.Graph.Edges.Single();
      Assert.That(dummy.SourcePort.Owner, Is.SameAs(view.FindLocalItem(myOutside)));
      Assert.That(dummy.TargetPort.Owner, Is.SameAs(localGroup));
      Assert.That(view.GetMasterEdges(dummy), Is.EqualTo(new[] { myEdge }));
      Assert.That(myMaster.Nodes.Count, Is.EqualTo(3), "the master graph keeps the hidden child");

      view.Expand(localGroup);

      Assert.That(view.FindLocalItem(myChild), Is.Not.Null);
      Assert.That(view.Graph.Edges.Single().TargetPort.Owner, Is.SameAs(view.FindLocalItem(myChild)));
    }

    [Test]
    public void AnEdgeBetweenTwoChildrenOfACollapsedGroupIsNotShown()
    {
      INode sibling = myMaster.CreateNode(new RectD(50, 50, 30, 30));
      myMaster.GetGraphHierarchy().SetParent(sibling, myGroup);
      myMaster.CreateEdge(myChild, sibling);
      IFoldingView view = new FoldingManager(myMaster).CreateFoldedGraph();

      view.Collapse(view.FindLocalItem(myGroup));

      Assert.That(view.Graph.Edges.Count, Is.EqualTo(1));
      Assert.That(view.GetMasterEdges(view.Graph.Edges.Single()), Is.EqualTo(new[] { myEdge }));
    }

    [Test]
    public void AGroupCollapsedInOneViewStartsCollapsedInTheNext()
    {
      var manager = new FoldingManager(myMaster);
      IFoldingView first = manager.CreateFoldedGraph();
      first.Collapse(first.FindLocalItem(myGroup));

      IFoldingView second = manager.CreateFoldedGraph();

      Assert.That(second.IsExpanded(second.FindLocalItem(myGroup)), Is.False);
      Assert.That(second.FindLocalItem(myChild), Is.Null);
    }

    [Test]
    public void ANodeCreatedInTheViewIsCreatedInTheMasterGraph()
    {
      IFoldingView view = new FoldingManager(myMaster).CreateFoldedGraph();

      INode local = view.Graph.CreateNode(new RectD(300, 300, 30, 30));

      INode master = view.FindMasterItem(local);
      Assert.That(master, Is.Not.Null);
      Assert.That(myMaster.Contains(master), Is.True);
      Assert.That(myMaster.Nodes.Count, Is.EqualTo(4));
    }

    [Test]
    public void AGraphWithoutGroupingIsRefused()
    {
      Assert.Throws<ArgumentException>(() => new FoldingManager(new DefaultGraph()));
    }
  }
}
