using System.Linq;
using System.Threading;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Threading;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  [TestFixture]
  public class OpenSnapshotTests
  {
    // The IDE's main thread's context: what is posted to it runs on the main thread's dispatcher.
    private sealed class DispatcherContext : SynchronizationContext
    {
      private readonly JetDispatcher myDispatcher = JetDispatcher.Current;

      public override void Post(SendOrPostCallback callback, object state) => myDispatcher.BeginInvoke("Post", () => callback(state));
    }

    [Test]
    public void SnapshotOpenedThroughTheShellsRoutineShowsItsCoverageTree()
    {
      using var ide = new VsCoverageIde("class Calculator { }");
      // The file dialogs are WPF's, owned by the IDE's WPF window: the file is opened by its name, with no dialog.
      ide.Shell.Register(Mock.Of<ISnapshotDialogManager>()).Register(Mock.Of<IUIApplication>());
      SynchronizationContext.SetSynchronizationContext(new DispatcherContext());
      try
      {
        ide.Get<IOpenSnapshotRoutine>().OpenSnapshot(ide.WriteSnapshot(new CoveredMember("App", "", "Calculator", "Add", new[] {true, false})));

        VsCoverageIde.RunUntil(() => ide.Windows.Shown?.TryGetComponent<ICoverageTreeFeaturePresenter>()?.TreeModel.RootsUnsorted.Any() == true);
        var assembly = ide.Windows.Shown.GetComponent<ICoverageTreeFeaturePresenter>().TreeModel.RootsUnsorted.Single();
        var add = (SymbolCellData) ((CoverageTreeModelNodeData) assembly.Children.Single().Children.Single().DataValue).CellsData["Symbol"];
        Assert.That((add.Text, add.CoveragePercent), Is.EqualTo(("Add", 50)));
        // The opened workspace, in the registry while it lives, is the active one once its tab is the window's active tab.
        Assert.That(ide.Get<IActiveWorkspaceTracker>().ActiveWorkspace.Value?.GetComponent<WorkspaceId>(), Is.EqualTo(ide.Windows.ActiveWorkspaceId.Value).And.Not.Null);
      }
      finally
      {
        SynchronizationContext.SetSynchronizationContext(null);
      }
    }

    [Test]
    public void ResultsBrowsersWindowManagerGetsItsWindowDescriptorFromTheContainer()
    {
      using var ide = new VsCoverageIde("");
      // The IDE's host: the application, its branding, colours and UI application.
      ide.Shell.Register(Mock.Of<IApplicationHost>()).Register(Mock.Of<IWindowBranding>()).Register(Mock.Of<IColorThemeManager>())
        .Register(Mock.Of<IUIApplication>());

      // The browser's window is a window of tabs, as its descriptor says; no tab shows a workspace yet.
      var manager = ide.Shell.GetComponents<IWorkspaceToolWindowManager>().Single(windows => windows != ide.Windows);
      Assert.That(manager.ActiveWorkspaceId.Value, Is.Null);
    }
  }
}
