using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Diagramming.Architecture;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Threading;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Features.Diagramming.Tests
{
  [TestFixture]
  public class ArchitectureToolbarTests
  {
    /// <summary>The architecture diagram's toolbar, its group taken by id through the action system, acts on the diagram
    /// whose descriptor the data context gives under 050's viewer's key (the architecture viewer's data rule): with an open
    /// solution and no diagram open, its undo, redo, coupling, transitive references, save, diff, paths and export are off, and
    /// collapse and expand run and change nothing.</summary>
    [Test]
    public void TheToolbarsActionsAreOffWithoutAnOpenDiagram()
    {
      using (var ide = new DiagramSolution())
      {
        var dataContexts = new DataContexts();
        dataContexts.RegisterDataRule(Lifetime.Eternal, "Solution", ProjectModelDataConstants.SOLUTION, _ => ide.Solution);
        dataContexts.RegisterDataRule(Lifetime.Eternal, "ArchitectureGraphDescriptor", DefaultPlatformGraphViewer.DiagramDescriptor, _ => null);
        var toolbar = (ActionDefs.ActionGroupDef) new ActionDefs().GetActionDefById("ArchitectureGraphToolbar");

        var enabled = toolbar.RawChildren.Cast<ActionDefs.ActionDef>().Where(action => action.EvaluateAndExecute(null, dataContexts.Empty)).Select(action => action.ActionId);

        Assert.That(toolbar.RawChildren, Has.Count.EqualTo(10));
        Assert.That(enabled, Is.EquivalentTo(new[] {"CollapseGraph", "ExpandGraph"}));
      }
    }

    /// <summary>The diagram of a solution (App refers to Core and Lib, Core to Lib) opened as the "show project dependency
    /// diagram" action opens it (its toolbox checks the three projects): App's reference to Lib, which Core's already gives,
    /// is hidden from the view graph; the toolbar's transitive closure action, taken by id and run with the diagram's
    /// descriptor in its context, puts it back, in the view graph and on the canvas.</summary>
    [Test]
    public void TheTransitiveClosureActionShowsTheTransitiveReferenceInTheViewGraph()
    {
      using (var ide = new DiagramSolution())
      {
        var src = ide.AddSolutionFolder("Src");
        var app = ide.AddProject("App", src);
        var core = ide.AddProject("Core", src);
        var lib = ide.AddProject("Lib", src);
        ide.AddReference(app, core);
        ide.AddReference(app, lib);
        ide.AddReference(core, lib);
        var graph = ide.Solution.GetComponent<IArchitectureGraphManager>().BuildFromSolution(ide.Solution);
        var descriptor = JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<ArchitectureGraphViewer>().OpenFromSolution(graph, ide.Solution, new List<IProject> {app, core, lib});
        JetDispatcher.Run(() => descriptor.ViewGraph.Nodes.Count < 3, TimeSpan.FromSeconds(10));
        var dataContexts = new DataContexts();
        dataContexts.RegisterDataRule(Lifetime.Eternal, "ArchitectureGraphDescriptor", DefaultPlatformGraphViewer.DiagramDescriptor, _ => descriptor);
        var edges = new Func<IEnumerable<(string, string)>>(() => descriptor.ViewGraph.Edges.Select(edge => (edge.Source.Name, edge.Target.Name)));
        Assert.That(edges(), Is.EquivalentTo(new[] {("App", "Core"), ("Core", "Lib")}));

        var action = (ActionDefs.ActionDef) new ActionDefs().GetActionDefById("HideTransitiveClosure");
        Assert.That(action.EvaluateAndExecute(null, dataContexts.Empty), Is.True);
        JetDispatcher.Run(() => descriptor.ViewGraph.Edges.Count < 3, TimeSpan.FromSeconds(10));

        Assert.That(edges(), Is.EquivalentTo(new[] {("App", "Core"), ("Core", "Lib"), ("App", "Lib")}));
        Assert.That(descriptor.ArchitectureJalsaTroWrapper.GraphControl.Graph.Edges, Has.Count.EqualTo(3));
      }
    }
  }
}
