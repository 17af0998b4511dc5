using System;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.Platform.BuildEvents;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ViewModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;
using JetBrains.Threading;
using JetBrains.UI.SrcView.RunConfig;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Tests
{
  public class NewResultsTests
  {
    /// <summary>The IDE's UI: its action bars, its light theme and its combo box of run configurations.</summary>
    private sealed class Host : IUIApplication, IActionBarManager, IColorThemeManager, IRunConfigComboCustomizer
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
      public IActionManager ActionManager => JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<IActionManager>();
      public IProperty<bool> IsDarkTheme(Lifetime lifetime) => IsDarkTheme();
      public IProperty<bool> IsDarkTheme() => new Property<bool>("IsDarkTheme");
      public IProperty<EitherColor> CreateLiveColor(Lifetime lifetime, ThemeColor color) => new Property<EitherColor>("Color");
      public void CustomizeComboBox(Lifetime lifetime, IActionBarComboBox comboBox) { }
    }

    [Test]
    public void TheResultsTreeHoldsTheBuildsProjectsAndTheirEventsAndItsFilterHidesTheSucceededOnes()
    {
      using var ide = new BuilderSolution(new Host());
      var app = ide.AddProject("App");
      var lib = ide.AddProject("Lib");
      ide.Get<IMelbeTraBuildSettingsManager>().MelbeTraBuildIsUsed.Value = true;
      ide.Get<ToolWindowContents>();
      var window = ide.Get<ToolWindowManager>().Classes.GetItem<BuildResultsBrowserToolWindow2Descriptor>().Show();
      var dashboard = (SolutionBuilderDashboardViewModel) ((NestedAutomationWrapper) window.Content).Content.Value;
      var results = (BuildResultsViewModel) dashboard.Content.Value;
      var tree = results.Tree.Descriptor.BuilderTreeModel;
      string[] Rows() => tree.GetVisibleNodes().Select(node => node.DataValue switch
      {
        ProjectBuildNodeValue project => project.Project.Name,
        BuildEventNodeValue buildEvent => buildEvent.NodeValue.Project.Name + ": " + buildEvent.Text.Text,
        var value => value.ToString()
      }).ToArray();

      // The incremental builder works out the graph of the projects' states, again as they change, and builds them.
      var states = new[] {app, lib}.Select(project => new ProjectStateViewModel(ide.Lifetime, project)).ToList();
      var builder = ide.Get<ISolutionBuilder>();
      var request = builder.CreateBuildRequest(BuildSessionTarget.Build, new[] {app, lib});
      builder.ExecuteBuildRequest(request);
      var graph = ide.Get<SolutionBuilderControllerPrototype>().GraphState;
      graph.Value = new ProjectsGraphState(states);
      JetDispatcher.Run(() => Rows().Length < 2, TimeSpan.FromSeconds(5));
      Assert.That(Rows(), Is.EqualTo(new[] {"App", "Lib"}));
      // The engine's next graph gives the projects view models of their own, which the tree follows.
      graph.Value = new ProjectsGraphState(states);
      JetDispatcher.Run(TimeSpan.FromMilliseconds(400));

      request.AddEvent(new BuildEvent(BuildEventKind.Warning, "The variable is never used", @"C:\App\A.cs", 3, 5, 3, 9, "CS0168"), app);
      states[0].BuildingState.Value = ProjectBuildingState.Succeeded_BuildWithWarnings;
      states[1].BuildingState.Value = ProjectBuildingState.Succeeded_BuildOK;
      JetDispatcher.Run(() => Rows().Length < 3, TimeSpan.FromSeconds(5));
      Assert.That(Rows(), Is.EqualTo(new[] {"App", "Lib", @"App: Warning C:\App\A.cs (3,5)->(3,9)  CS0168: The variable is never used"}));

      // The results' filter hides the projects that succeeded without warnings.
      ide.Settings.SetValue((BuildResultsFilterSettings key) => key.ShowSuccededProjects, false);
      JetDispatcher.Run(() => Rows().Length == 3, TimeSpan.FromSeconds(5));
      Assert.That(Rows(), Is.EqualTo(new[] {"App", @"App: Warning C:\App\A.cs (3,5)->(3,9)  CS0168: The variable is never used"}));

      // With the IDE's builder chosen, the window says the incremental one is off.
      ide.Get<IMelbeTraBuildSettingsManager>().MelbeTraBuildIsUsed.Value = false;
      Assert.That(dashboard.Content.Value, Is.InstanceOf<SolutionBuilderSwitchedOffViewModel>());
    }

    [Test]
    public void TheProgressWindowsBarHasASegmentForEachStateSizedByItsProjectsAndTheBuildsProgressLeavesTheSkippedOut()
    {
      using var ide = new BuilderSolution(new Host());
      var projects = new[] {"App", "Lib", "Tool", "Test"}.Select(name => ide.AddProject(name)).ToArray();
      ide.Get<IMelbeTraBuildSettingsManager>().MelbeTraBuildIsUsed.Value = true;
      ide.Get<ToolWindowContents>();
      var window = ide.Get<ToolWindowManager>().Classes.GetItem<BuildProgressToolWindowDescriptor>().Show();
      var dashboard = (SolutionBuilderDashboardViewModel) ((NestedAutomationWrapper) window.Content).Content.Value;
      var bar = (SmartProgressViewModel) dashboard.Content.Value;

      var states = projects.Select(project => new ProjectStateViewModel(ide.Lifetime, project)).ToList();
      var builder = ide.Get<ISolutionBuilder>();
      var request = builder.CreateBuildRequest(BuildSessionTarget.Build, projects);
      builder.ExecuteBuildRequest(request);
      var graph = ide.Get<SolutionBuilderControllerPrototype>().GraphState;
      graph.Value = new ProjectsGraphState(states);
      JetDispatcher.Run(TimeSpan.FromMilliseconds(400));
      // The engine's next graph gives the projects view models of their own, which the bar follows.
      graph.Value = new ProjectsGraphState(states);
      JetDispatcher.Run(TimeSpan.FromMilliseconds(400));
      states[0].BuildingState.Value = ProjectBuildingState.Failed;
      states[1].BuildingState.Value = ProjectBuildingState.Succeeded_BuildOK;
      states[2].BuildingState.Value = ProjectBuildingState.Skipped;
      states[3].BuildingState.Value = ProjectBuildingState.Running;
      request.GetProject(projects[0]).State.Value = BuildRunState.Failed;
      request.GetProject(projects[1]).State.Value = BuildRunState.Finished;
      request.GetProject(projects[3]).State.Value = BuildRunState.Running;
      JetDispatcher.Run(() => bar.SmartProgress.Value?.Items.Count != 4, TimeSpan.FromSeconds(5));

      // Drawn running first, then failed, succeeded and skipped, a quarter each.
      var colours = ide.Get<ProjectStateColorHolder>();
      Assert.That(bar.SmartProgress.Value.Items.Select(item => (item.Color, item.Fraction, item.IsRunning)), Is.EqualTo(new[]
      {
        (colours.White.Value, 0.25, true), (colours.Failed.Value, 0.25, false), (colours.Green.Value, 0.25, false), (colours.Skipped.Value, 0.25, false)
      }));
      // Two of the three projects that are built have finished.
      Assert.That(bar.Progress.Value, Is.EqualTo(2m / 3));
    }
  }
}
