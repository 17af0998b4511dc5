using System;
using System.Linq;
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Features.Diagramming.Assemblies;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Assemblies.AssemblyToAssemblyResolvers;
using JetBrains.ProjectModel.Assemblies.Impl;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Features.Diagramming.Tests
{
  [TestFixture]
  public class AssemblyDiagramTests
  {
    /// <summary>The assembly dependency graph of this test assembly: its node, and one edge to a node of each assembly its
    /// metadata refers to (unresolved: the stand-ins' project model resolves no references between assemblies).</summary>
    [Test]
    public void AssemblyGraphHasAnEdgeToEachReferencedAssembly()
    {
      using (var ide = new DiagramSolution())
      {
        var file = FileSystemPath.Parse(GetType().Assembly.Location);
        var assembly = ide.Solution.GetComponent<AssemblyFactory>().GetOrCreateAssemblyFile(file.ToAssemblyLocation()).Assembly;

        var graph = AssemblyGraphBuilder.Build(new[] {assembly}, NullProgressIndicator.Instance,
          ide.Solution.GetComponent<AssemblyToAssemblyReferencesResolveManager>());

        var root = graph.Nodes.Single(node => node.Name.StartsWith("066_JetBrainsMelbeTraFeaturesDiagram.Tests" + Environment.NewLine));
        Assert.That(root.Name, Does.Not.Contain("(unresolved)"));
        var referenced = GetType().Assembly.GetReferencedAssemblies()
          .Select(name => name.Name + Environment.NewLine + name.Version + Environment.NewLine + "(unresolved)");
        Assert.That(graph.Edges.Select(edge => edge.Target.Name), Is.EquivalentTo(referenced));
        Assert.That(graph.Edges.Select(edge => edge.Source), Has.All.SameAs(root));
      }
    }
  }
}
