/*
 * Checks that grouping with ArchitectureGroupings.None leaves a graph flat. A grouping manager
 * built from the shell feature parts of the assemblies in the test directory groups a one-node
 * graph. The graph is expected to keep no group nodes, no parent for the node and a depth of 0.
 * The test also expects exactly one provider applicable to None, and that it is a
 * NoneGroupingProvider.
 */
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Extensibility;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams;
using JetBrains.UI.Diagramming;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Features.Diagramming.Tests
{
  [TestFixture]
  public class NoneGroupingTests
  {
    [Test]
    public void NoneGroupingLeavesDiagramUngrouped()
    {
      // The shell's feature parts of the assemblies beside the tests, as the grouping manager is handed them.
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(IDiagramsTestZone));
      // The same feature parts container is given to the manager and queried again in the last
      // assertion.
      var featureParts = new ShellFeaturePartsContainer(new ShellPartCatalogSet(catalog));
      var manager = new GraphGroupingManager(featureParts);
      var graph = new DiagramGraphBase();
      var node = new DiagramGraphNode();
      graph.AddNode(node);

      manager.GroupGraph(graph, ArchitectureGroupings.None);

      Assert.That(graph.GroupNodes, Is.Empty);
      Assert.That(graph.GetImmediateParent(node), Is.Null);
      Assert.That(graph.GroupingDepth, Is.EqualTo(0));
      // The provider is filtered by IsApplicable for None, and exactly one must remain.
      Assert.That(featureParts.GetFeatureParts<IGraphGroupingProvider>(provider => provider.IsApplicable(ArchitectureGroupings.None)),
        Has.Exactly(1).TypeOf<NoneGroupingProvider>());
    }
  }
}
