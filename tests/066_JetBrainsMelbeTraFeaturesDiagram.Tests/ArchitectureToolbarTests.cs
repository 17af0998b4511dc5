using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.DataContext;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Features.Diagramming.Tests
{
  [TestFixture]
  public class ArchitectureToolbarTests
  {
    /// <summary>The architecture diagram's toolbar, its group taken by id through the action system, acts on the diagram
    /// whose descriptor the data context gives under 050's viewer's key (the architecture viewer's data rule): with an open
    /// solution and no diagram open, its undo, redo, coupling, transitive references, save, diff, paths and export are off, and
    /// collapse and expand run and change nothing. (A diagram's descriptor can't be made under Mono: it needs the
    /// canvas wrapper, whose window's XAML the stand-ins do not read, see the README.)</summary>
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
  }
}
