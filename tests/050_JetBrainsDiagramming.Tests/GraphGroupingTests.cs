/*
 * A grouping provider, found through the component catalog because it is marked as a shell feature
 * part, sorts nodes into groups by name prefix, and the tests run GraphGroupingManager once with
 * its grouping id and once with another id. The provider makes group nodes when they are first
 * needed and keeps them in the graph's CustomElements under their key, so nodes with the same
 * prefix share one Group. It then puts every group except "top" under "top", which has no parent.
 * That gives leaves, prefix groups at level 1 and "top" at level 2, a grouping depth of 3.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Catalogs;
using JetBrains.Application.ComponentModel;
using JetBrains.Application.Components;
using JetBrains.Application.Extensibility;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.Diagramming.Tests
{
  [TestFixture]
  public class GraphGroupingTests
  {
    /// <summary>
    /// The provider applies only to this id; the second test passes another id and expects the
    /// graph to stay ungrouped.
    /// </summary>
    private static readonly GroupingId ByPrefix = new GroupingId("By prefix");

    /// <summary>Nodes named "a.x" go into group "a", and each group into the group "top".</summary>
    [ShellFeaturePart]
    public class PrefixGroupingProvider : IGraphGroupingProvider, IGraphGrouping
    {
      public bool IsApplicable(GroupingId id) => id == ByPrefix;

      public ICollection<IGraphGrouping> GetGroupings() => new IGraphGrouping[] { this };

      public IDiagramGroupNode GetParentNode(IDiagramGraphElement node, IDiagramGraph graph)
      {
        // Traced keys: a leaf named "a.x" gives "a", a group named "b" gives "top", and the group
        // "top" gives null, which ends the nesting. A leaf name without a dot gives the whole name
        // as its key.
        var key = node is Group ? (node.Name == "top" ? null : "top") : node.Name.Split('.')[0];
        if (key == null)
          return null;
        // Reuses the group made for an earlier node with the same key, so "a.x" and "a.y" end up
        // in one group "a".
        var group = graph.CustomElements.TryGetValue(key) as Group;
        if (group == null)
          graph.CustomElements.Add(key, group = new Group(key));
        // NestedElements is a hash set, so adding the same node twice keeps a single entry.
        group.NestedElements.Add(node);
        return group;
      }
    }

    public class Leaf : DiagramGraphNode
    {
      private readonly string myName;
      public Leaf(string name) => myName = name;
      public override string Name => myName;
    }

    public class Group : Leaf, IDiagramGroupNode
    {
      public Group(string name) : base(name) { }
      public ICollection<IDiagramGraphElement> NestedElements { get; } = new JetHashSet<IDiagramGraphElement>();
      public int Level { get; set; }
    }

    [Test]
    public void GroupsNodesLevelByLevelWithTheApplicableProvider()
    {
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(DiagrammingZone));
      var manager = new GraphGroupingManager(new ShellFeaturePartsContainer(new ShellPartCatalogSet(catalog)));
      var graph = new DiagramGraphBase();
      // "c.w" is marked invalid; the assertions expect no group "c" and no parent for it.
      Leaf ax = new Leaf("a.x"), ay = new Leaf("a.y"), bz = new Leaf("b.z"), invalid = new Leaf("c.w") { IsValid = false };
      foreach (var node in new[] { ax, ay, bz, invalid })
        graph.AddNode(node);

      manager.GroupGraph(graph, ByPrefix);

      // The cast holds because every group node here comes from this provider.
      var groups = graph.GroupNodes.Cast<Group>().ToDictionary(group => group.Name);
      Assert.That(groups.Keys, Is.EquivalentTo(new[] { "a", "b", "top" }));
      Assert.That(groups["a"].Level, Is.EqualTo(1));
      Assert.That(groups["top"].Level, Is.EqualTo(2));
      Assert.That(graph.GroupingDepth, Is.EqualTo(3));
      Assert.That(groups["a"].NestedElements, Is.EquivalentTo(new[] { ax, ay }));
      Assert.That(graph.GetImmediateParent(ay), Is.SameAs(groups["a"]));
      Assert.That(graph.GetImmediateParent(groups["b"]), Is.SameAs(groups["top"]));
      Assert.That(graph.GetImmediateParent(invalid), Is.Null);
    }

    [Test]
    public void LeavesGraphUngroupedWhenNoProviderApplies()
    {
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(DiagrammingZone));
      var manager = new GraphGroupingManager(new ShellFeaturePartsContainer(new ShellPartCatalogSet(catalog)));
      var graph = new DiagramGraphBase();
      graph.AddNode(new Leaf("a.x"));

      manager.GroupGraph(graph, new GroupingId("Other"));

      Assert.That(graph.GroupNodes, Is.Empty);
      Assert.That(graph.GroupingDepth, Is.EqualTo(0));
    }
  }
}
