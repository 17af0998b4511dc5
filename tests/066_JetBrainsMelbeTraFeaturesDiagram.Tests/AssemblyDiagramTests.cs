using System;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Assemblies.Impl;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.DataContext;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Features.Diagramming.Tests
{
  [TestFixture]
  public class AssemblyDiagramTests
  {
    /// <summary>The viewer of the diagrams in the hierarchy window, in place of 066's (a WPF window on 050's viewer of the
    /// canvas, which does not run under Mono): it keeps the title and graph it is given.</summary>
    [SolutionComponent]
    public sealed class Viewer : IServicesGraphViewer, IHideImplementation<ServicesGraphViewer>
    {
      public string Title;
      public IDiagramGraph Graph;

      public void ShowDiagramInToolwindow(string name, IDiagramGraph graph, Lifetime lifetime)
      {
        Title = name;
        Graph = graph;
      }
    }

    /// <summary>The action, run by its id through the action system on this test assembly selected in the IDE, hands the
    /// diagrams' viewer the assembly's node and one edge to a node of each assembly its metadata refers to (unresolved: the
    /// stand-ins' project model resolves no references between assemblies); with no assembly selected it is not enabled.</summary>
    [Test]
    public void ShowingTheDependenciesOfASelectedAssemblyShowsAnEdgeToEachReferencedAssembly()
    {
      using (var ide = new DiagramSolution())
      {
        var file = FileSystemPath.Parse(GetType().Assembly.Location);
        var assembly = ide.Solution.GetComponent<AssemblyFactory>().GetOrCreateAssemblyFile(file.ToAssemblyLocation()).Assembly;
        var dataContexts = new DataContexts();
        dataContexts.RegisterDataRule(Lifetime.Eternal, "Solution", ProjectModelDataConstants.SOLUTION, _ => ide.Solution);
        var context = dataContexts.Empty;
        var action = new ActionDefs().GetActionDefById("ShowAssemblyDependenciesGraph");

        Assert.That(action.EvaluateAndExecute(null, context), Is.False);
        dataContexts.RegisterDataRule(Lifetime.Eternal, "Selection", ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS, _ => new IProjectModelElement[] {assembly});
        Assert.That(action.EvaluateAndExecute(null, context), Is.True);

        var viewer = ide.Solution.GetComponent<Viewer>();

        const string name = "066_JetBrainsMelbeTraFeaturesDiagram.Tests";
        Assert.That(viewer.Title, Is.EqualTo("Assembly Dependencies Graph for " + name));
        var graph = viewer.Graph;
        var root = graph.Nodes.Single(node => node.Name.StartsWith(name + Environment.NewLine));
        Assert.That(root.Name, Does.Not.Contain("(unresolved)"));
        var referenced = GetType().Assembly.GetReferencedAssemblies()
          .Select(reference => reference.Name + Environment.NewLine + reference.Version + Environment.NewLine + "(unresolved)");
        Assert.That(graph.Edges.Select(edge => edge.Target.Name), Is.EquivalentTo(referenced));
        Assert.That(graph.Edges.Select(edge => edge.Source), Has.All.SameAs(root));
      }
    }
  }
}
