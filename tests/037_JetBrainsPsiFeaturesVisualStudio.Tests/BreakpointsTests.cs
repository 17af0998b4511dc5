/*
 * Tests two parts of the debugger's breakpoints support. The first builds a small tree of model
 * nodes and checks that the selection helper gives the models of the selected nodes and of their
 * children, each once and filtered by type. The second wires a VsBreakpointsSynchronizer to mocked
 * Visual Studio breakpoints, a change manager and the debugger's Changed signal. It checks that
 * the breakpoint is listed once after the signal, and still once after a project change to the
 * file that holds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.changes;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Navigation;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.VsIntegration.Shell.EnvDte;
using Moq;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  [TestFixture]
  public class BreakpointsTests
  {
    /// <summary>The breakpoints' actions act on the models of the selected rows and all below them, each model once.</summary>
    [Test]
    public void TheSelectionGivesTheModelsOfTheSelectedRowsAndTheirDescendantsOnce()
    {
      // This model belongs to a row that is selected directly and also lies under the selected
      // group, so without de-duplication it would be counted twice.
      var first = new object();
      var group = new TreeModelNode(null, "group");
      var row = new TreeModelNode(group, first);
      group.Children.Add(row);
      group.Children.Add(new TreeModelNode(group, new object()));
      var contexts = new DataContexts();
      // The rule answers the tree-node selection with both the group and its child row; a new
      // DataContexts without this rule gives an empty selection.
      contexts.RegisterDataRule(Lifetime.Eternal, "Selection", TreeModelBrowser.TREE_MODEL_NODES, _ => new[] {group, row});

      var selected = TreeBrowserSelectionHelper.GetSelectedItems<object>(contexts.Empty).ToList();
      // Worked: the group's model "group", the row's model first and the second child's object
      // make three, and first appears once.
      Assert.That(selected, Has.Count.EqualTo(3));
      Assert.That(selected.Count(model => model == first), Is.EqualTo(1));
      // Asking for strings keeps only the models of that type, here the group's "group".
      Assert.That(TreeBrowserSelectionHelper.GetSelectedItems<string>(contexts.Empty), Is.EqualTo(new[] {"group"}));
      Assert.That(TreeBrowserSelectionHelper.GetSelectedItems<object>(new DataContexts().Empty), Is.Empty);
    }

    /// <summary>Visual Studio's breakpoints are synchronized when they change, and again when a project changes a file
    /// that has some: each breakpoint is listed once.</summary>
    [Test]
    public void AChangeOfAFileWithBreakpointsListsEachBreakpointOnce()
    {
      using var lifetime = new LifetimeDefinition();
      var locks = new ShellLocks();
      var solution = new SolutionElement(FileSystemPath.Parse("/tmp/app.sln"), null, null, null, null);
      // The solution's container holds the ShellLocks whose reentrancy guard runs the project
      // change below.
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime.Lifetime, "Solution").Register(locks));
      // The breakpoint's file is the one that the project change touches later.
      var breakpoint = Mock.Of<IEnvDteBreakpoint>(b => b.File == "/tmp/Program.cs" && b.FileLine == 3 && b.FileColumn == 1 && b.Tag == "1");
      var breakpoints = new Mock<IEnvDteBreakpoints>();
      // Returns a factory, so every enumeration gets a new enumerator over a new list; a single
      // List enumerator would yield nothing once it had been read through.
      breakpoints.Setup(b => b.GetEnumerator()).Returns(() => new List<IEnvDteBreakpoint> {breakpoint}.GetEnumerator());
      var changed = new SimpleSignal("Breakpoints.Changed");
      var changeManager = new ChangeManager();
      var synchronizer = new VsBreakpointsSynchronizer(lifetime.Lifetime,
        Mock.Of<IEnvDteWrapper>(dte => dte.Debugger.Breakpoints == breakpoints.Object), solution, changeManager,
        new DocumentManager(changeManager), Mock.Of<VsDebuggerInternalWrapper>(debugger => debugger.Breakpoints.Changed == changed));

      // The signal starts a sync. The dispatcher is then pumped while the synchronizer's list is
      // still empty, for at most ten seconds, so the sync can run before the assert.
      changed.Fire();
      JetDispatcher.Run(() => synchronizer.All.Count == 0, TimeSpan.FromSeconds(10));
      Assert.That(synchronizer.All.Select(descriptor => descriptor.Tag), Is.EqualTo(new[] {"1"}));

      var file = new ProjectFileImpl(FileSystemPath.Parse("/tmp/Program.cs"));
      // The changed item has the breakpoint's file path, and the change is sent under the
      // "ProjectModelChange" guard. The assert checks that the breakpoint is still listed once and
      // not added again.
      locks.ReentrancyGuard.Execute("ProjectModelChange", () => changeManager.OnProviderChanged(solution, new ProjectItemChange(file)));
      Assert.That(synchronizer.All.Select(descriptor => descriptor.Tag), Is.EqualTo(new[] {"1"}));
    }
  }
}
