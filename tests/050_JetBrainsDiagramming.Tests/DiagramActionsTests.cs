using System.Linq;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.Diagramming.Tests
{
  public class DiagramActionsTests
  {
    private sealed class Edge : IDiagramGraphEdge
    {
      public Edge(IDiagramGraphNode source, IDiagramGraphNode target)
      {
        Source = source;
        Target = target;
      }

      public IDiagramGraphNode Source { get; }
      public IDiagramGraphNode Target { get; }
      public string Name => Source.Name + "->" + Target?.Name;
      public bool IsValid { get; set; } = true;
      public void Dump(System.IO.TextWriter writer) => writer.WriteLine(Name);
    }

    /// <summary>The descriptor's sets of the "show only this and referenced / dependent" actions, as its subclasses reach them.</summary>
    private abstract class Sets : DiagramDescriptorBase
    {
      private Sets() : base(null, null, null, null, null) { }

      public static JetHashSet<IDiagramGraphNode> Referenced(params IDiagramGraphNode[] nodes)
      {
        var set = nodes.ToJetHashSet();
        AddReferencedSet(set, edge => true);
        return set;
      }

      public static JetHashSet<IDiagramGraphNode> Dependent(params IDiagramGraphNode[] nodes)
      {
        var set = nodes.ToJetHashSet();
        AddDependentSet(set, edge => true);
        return set;
      }
    }

    /// <summary>Showing a node with its referenced (dependent) nodes takes one step along the outgoing (incoming) edges.</summary>
    [Test]
    public void ReferencedAndDependentSetsGoOneStep()
    {
      var graph = new DiagramGraphBase();
      var nodes = new[] { "a", "b", "c", "d" }.Select(name => new GraphGroupingTests.Leaf(name)).ToArray();
      foreach (var node in nodes)
        graph.AddNode(node);
      // a -> b -> c, d -> a, and an edge of a with no target.
      graph.AddEdge(new Edge(nodes[0], nodes[1]));
      graph.AddEdge(new Edge(nodes[1], nodes[2]));
      graph.AddEdge(new Edge(nodes[3], nodes[0]));
      graph.AddEdge(new Edge(nodes[0], null));

      Assert.That(Sets.Referenced(nodes[0]), Is.EquivalentTo(new[] { nodes[0], nodes[1] }));
      Assert.That(Sets.Dependent(nodes[1]), Is.EquivalentTo(new[] { nodes[1], nodes[0] }));
    }
  }
}
