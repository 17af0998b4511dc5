/*
 * Declares small sample types in Shop namespaces and checks the type diagrams built from their
 * compiled elements. Each test opens a DiagramSolution and looks up type elements through
 * CompiledTypeElements. Most tests then build a dependency graph while a read lock is held, and
 * some group that graph by namespace or by project structure before asserting on its nodes, edges,
 * dependencies and groups. The sample types are the test data: their fields, return types and
 * attributes produce the edges the tests expect.
 */
using System.Linq;
using JetBrains.Application.Progress;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using NUnit.Framework;

namespace Shop.Orders
{
  public class Order
  {
    /// <summary>
    /// The first test expects this field to yield an aggregation edge from Order to Customer.
    /// </summary>
    public Customer Customer;

    /// <summary>
    /// Both Lines and Find return Product. The test expects them to produce one return-type edge
    /// from Order to Product that lists both members.
    /// </summary>
    public Shop.Catalog.Product[] Lines() => new Shop.Catalog.Product[0];

    public Shop.Catalog.Product Find(string name) => null;
  }

  public class Customer
  {
  }
}

namespace Shop.Catalog
{
  public class Product
  {
  }
}

namespace Shop.Notes
{
  /// <summary>
  /// AllowMultiple lets Memo carry this attribute twice, which the usages test needs in order to
  /// see two usages.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
  public class NoteAttribute : System.Attribute
  {
    public NoteAttribute(string text)
    {
    }
  }

  [Note("first"), Note("second")]
  public class Memo
  {
  }
}

namespace JetBrains.MelbeTra.Features.Diagramming.Tests
{
  [TestFixture]
  public class TypeDiagramTests
  {
    /// <summary>The type dependency diagram of three compiled types, grouped by namespace.</summary>
    [Test]
    public void TypeDiagramShowsDependenciesAndGroupsTypesByNamespace()
    {
      using (var ide = new DiagramSolution())
      {
        var elements = ide.Solution.GetComponent<CompiledTypeElements>();
        var types = new[] {typeof(Shop.Orders.Order), typeof(Shop.Orders.Customer), typeof(Shop.Catalog.Product)}.Select(elements.GetTypeElement).ToList();

        TypesDependenciesGraph graph;
        // The graph is built inside the using block, so the read lock is released as soon as
        // BuildTypesDiagramGraph returns.
        using (JetBrains.Application.Threading.ReadLockCookie.Create())
          graph = ide.Solution.GetComponent<TypeDependenciesDiagramManager>().BuildTypesDiagramGraph(types, NullProgressIndicator.Instance);
        // The group assertions below read GroupNodes from this same graph object, so grouping has
        // to run before them.
        ide.Shell.GetComponents<GraphGroupingManager>().Single().GroupGraph(graph, ArchitectureGroupings.Namespaces);

        Assert.That(graph.Nodes.Select(node => node.Name), Is.EquivalentTo(new[] {"Order", "Customer", "Product"}));
        Assert.That(graph.Edges.Cast<ITypesRelationEdge>().Select(edge => (edge.Source.Name, edge.Target.Name, edge.Type)), Is.EquivalentTo(new[]
        {
          ("Order", "Customer", TypeElementDependencyType.Aggregation),
          ("Order", "Product", TypeElementDependencyType.ReturnType)
        }));
        // The edge's Dependency is cast to ReturnTypeDependency so the test can read which members
        // caused the edge.
        var returned = (ReturnTypeDependency) graph.Edges.Cast<ITypesRelationEdge>().Single(edge => edge.Type == TypeElementDependencyType.ReturnType).Dependency;
        Assert.That(returned.TypeMembers.Select(member => member.ShortName), Is.EquivalentTo(new[] {"Lines", "Find"}));
        var groups = graph.GroupNodes.ToDictionary(group => group.Name);
        // Namespace grouping is expected to give a Shop group plus two inner groups whose names
        // carry a ...\ prefix. As the next lines check, Shop holds the inner groups rather than
        // the types themselves.
        Assert.That(groups.Keys, Is.EquivalentTo(new[] {"Shop", @"...\Orders", @"...\Catalog"}));
        Assert.That(groups[@"...\Orders"].NestedElements.Select(node => node.Name), Is.EquivalentTo(new[] {"Order", "Customer"}));
        Assert.That(groups["Shop"].NestedElements, Is.EquivalentTo(new[] {groups[@"...\Orders"], groups[@"...\Catalog"]}));
        Assert.That(graph.GroupingDepth, Is.EqualTo(3));
      }
    }

    /// <summary>A type that uses another in two places (an attribute applied twice) depends on it by one usages dependency
    /// that holds both places.</summary>
    [Test]
    public void UsagesOfATypeInTwoPlacesMakeOneDependencyHoldingBoth()
    {
      using (var ide = new DiagramSolution())
      {
        var elements = ide.Solution.GetComponent<CompiledTypeElements>();
        var types = new[] {typeof(Shop.Notes.Memo), typeof(Shop.Notes.NoteAttribute)}.Select(elements.GetTypeElement).ToList();

        TypesDependenciesGraph graph;
        using (JetBrains.Application.Threading.ReadLockCookie.Create())
          graph = ide.Solution.GetComponent<TypeDependenciesDiagramManager>().BuildTypesDiagramGraph(types, NullProgressIndicator.Instance);

        // Single fails unless there is exactly one edge, so the two Note attributes must merge
        // into one dependency.
        var usage = graph.Edges.Cast<ITypesRelationEdge>().Single();
        Assert.That((usage.Source.Name, usage.Target.Name, usage.Type), Is.EqualTo(("Memo", "NoteAttribute", TypeElementDependencyType.Usages)));
        Assert.That(((UsagesDependency) usage.Dependency).Usages, Has.Count.EqualTo(2));
      }
    }

    /// <summary>An edge of the inheritance diagram has no dependency, and counts as valid.</summary>
    [Test]
    public void ImmediateInheritanceEdgeIsValid()
    {
      using (var ide = new DiagramSolution())
      {
        var elements = ide.Solution.GetComponent<CompiledTypeElements>();
        var factory = ide.Solution.GetComponent<DeclaredElementNodesFactory>();
        var graph = new TypeInheritanceGraph();
        // Nodes are added directly to a new TypeInheritanceGraph through the factory, without
        // building a dependency graph.
        var order = factory.CreateAndAddNode(elements.GetTypeElement(typeof(Shop.Orders.Order)), graph, null);
        var customer = factory.CreateAndAddNode(elements.GetTypeElement(typeof(Shop.Orders.Customer)), graph, null);

        // The edge is made straight from the two nodes with no dependency behind it, and is still
        // expected to be valid.
        Assert.That(factory.CreateImmediateInheritanceEdge(customer, order).IsValid, Is.True);
      }
    }

    /// <summary>Grouped by project structure, compiled types stand in the group of their assembly.</summary>
    [Test]
    public void TypeDiagramGroupedByProjectStructureGroupsCompiledTypesByAssembly()
    {
      using (var ide = new DiagramSolution())
      {
        var elements = ide.Solution.GetComponent<CompiledTypeElements>();
        var types = new[] {typeof(Shop.Orders.Order), typeof(Shop.Catalog.Product)}.Select(elements.GetTypeElement).ToList();

        TypesDependenciesGraph graph;
        using (JetBrains.Application.Threading.ReadLockCookie.Create())
          graph = ide.Solution.GetComponent<TypeDependenciesDiagramManager>().BuildTypesDiagramGraph(types, NullProgressIndicator.Instance);
        ide.Shell.GetComponents<GraphGroupingManager>().Single().GroupGraph(graph, ArchitectureGroupings.ProjectStructure);

        // Single expects Order and Product to share one group, named after the assembly that
        // compiles these sample types.
        var assembly = graph.GroupNodes.Single();
        Assert.That(assembly.Name, Is.EqualTo(GetType().Assembly.GetName().Name));
        Assert.That(assembly.NestedElements.Select(node => node.Name), Is.EquivalentTo(new[] {"Order", "Product"}));
      }
    }
  }
}
