/*
 * Opens the internal copy-local, project-changes and build-times windows through their action
 * handlers. It reads the view model behind each window's NestedAutomationWrapper. The view models
 * fill in on the dispatcher, so each test pumps JetDispatcher until the data appears before
 * asserting. Dump flattens a tree model into text, so one assertion can check both the structure
 * and the contents.
 */
using System;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services.CopyLocalHandling;
using JetBrains.Platform.MsBuildHost.Models;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Reasons;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions.Internal;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking.ViewModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.ViewModel;
using JetBrains.Threading;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Tests
{
  public class InternalWindowsTests
  {
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
    }

    /// <summary>
    /// Roots are joined with "; ", so a second App root would show up as "; App".
    /// </summary>
    private static string Dump(TreeModel model) =>
      string.Join("; ", model.Roots.Cast<TreeModelNode>().Select(node => Dump(node)));

    /// <summary>
    /// A project prints its name, a copy result its ToString, and any other node "Debug", with
    /// children following in parentheses. App with one Debug node holding two copies gives "App
    /// (Debug (…, …))".
    /// </summary>
    private static string Dump(TreeModelNode node) =>
      (node.DataValue is JetBrains.ProjectModel.IProject project ? project.Name : node.DataValue is CopyTaskResultViewModel ? node.DataValue.ToString() : "Debug") + (node.Children.Count == 0 ? "" : " (" + string.Join(", ", node.Children.Select(Dump)) + ")");

    [Test]
    public void TheCopyLocalWindowShowsEachProjectsCopiesAndItsFiltersKeepTheInvalidOnes()
    {
      using var ide = new BuilderSolution(new UIApplication());
      var app = ide.AddProject("App");
      var time = new DateTime(2024, 1, 1);
      // The cache key joins the solution path, the project Guid, the platform and the
      // configuration. The second copy is marked invalid, so the invalid-only filter has a row to
      // keep.
      ide.Get<CopyLocalFilesCaches>().SetValue($@"C:\App.sln:{app.Guid}:AnyCPU:Debug", new CopyTasksInfo(new RdCopyTaskGlobalProperties(true), new[]
      {
        new RdCopyTaskResult("CopyFilesToOutputDirectory", @"C:\obj\App.dll", @"C:\bin\App.dll", time, time),
        new RdCopyTaskResult("_CopyFilesMarkedCopyLocal", @"C:\lib\Lib.dll", @"C:\bin\Lib.dll", time, time, isValid: false)
      }));
      ide.Get<ToolWindowContents>();

      // The empty delegate is the handed-on handler, which must do nothing here.
      new ShowCopyLocalFileServiceWindowActionHandler().Execute(ide.Context, () => { });
      var instance = ide.Get<ToolWindowManager>().Classes.GetItem<CopyLocalFileServiceWindowDescriptor>().Instance;
      var viewModel = (CopyLocalFilesViewModel) ((NestedAutomationWrapper) instance.Content).Content.Value;
      // Data is filled in later on the dispatcher, so it is still null right after the window
      // opens.
      Assert.That(viewModel.Data, Is.Null);
      // Pumps the dispatcher while Data is null, for at most five seconds.
      JetDispatcher.Run(() => viewModel.Data == null, TimeSpan.FromSeconds(5));
      // The builds that the reads asked for while the first one was queued change nothing.
      JetDispatcher.Run(TimeSpan.FromMilliseconds(300));
      var descriptor = viewModel.Data.Descriptor;
      // One App root holds a Debug node containing both copies.
      Assert.That(Dump(descriptor.Model), Does.StartWith("App (Debug (").And.Contains("App.dll").And.Contains("Lib.dll").And.Not.Contains("; App"));

      // The filter action reads the tree descriptor from the context, so the rule must be
      // registered before it runs.
      ide.DataContexts.RegisterDataRule(ide.Lifetime, "Tree", TreeModelBrowser.TREE_MODEL_DESCRIPTOR, _ => descriptor);
      ((ICheckableAction) new ShowOnlyInvalidItemsAction()).Execute(ide.Context);
      // Pumps while Lib.dll is missing, which covers the tree's rebuild; afterwards only the
      // invalid copy remains.
      JetDispatcher.Run(() => !Dump(descriptor.Model).Contains("Lib.dll"), TimeSpan.FromSeconds(5));
      Assert.That(Dump(descriptor.Model), Does.StartWith("App (Debug (").And.Contains("Lib.dll").And.Not.Contains("App.dll"));
    }

    [Test]
    public void TheProjectChangesWindowShowsWhyProjectsAreBuiltAndTheBuildTimesWindowHowLongTheyTook()
    {
      using var ide = new BuilderSolution(new UIApplication());
      var app = ide.AddProject("App");
      ide.AddProject("Lib");
      ide.Get<ToolWindowContents>();
      var windows = ide.Get<ToolWindowManager>().Classes;

      // Every project is marked dirty, so each one gets a Forced reason.
      new SetAllProjectsAsDirtyForSolutionBuilderAction().Execute(ide.Context, () => { });
      new ShowProjectChangingReasonTrackerWindowActionHandler().Execute(ide.Context, () => { });
      var changes = (ProjectChangingReasonTrackerViewModel) ((NestedAutomationWrapper) windows.GetItem<ProjectChangingReasonTrackerWindowDescriptor>().Instance.Content).Content.Value;
      Assert.That(changes.TreeViewModel, Is.Null);
      JetDispatcher.Run(() => changes.TreeViewModel == null, TimeSpan.FromSeconds(5));
      // Each root is a project whose children are its reasons, printed by ChangingType.
      Assert.That(changes.TreeViewModel.Descriptor.Model.Roots.Cast<TreeModelNode>()
        .Select(node => ((IProject) node.DataValue).Name + ": " + string.Join(", ", node.Children.Select(reason => ((ProjectChangingInfo) reason.DataValue).ChangingType))),
        Is.EqualTo(new[] {"App: Forced", "Lib: Forced"}));

      // App is built; Lib is not. The builder's map of build times follows the builds from the solution's opening.
      ide.Get<JetBrains.MelbeTra.Features.SolBuilderDuo.Services.IProjectBuildTimeMap>();
      var builder = ide.Get<ISolutionBuilder>();
      var request = builder.CreateBuildRequest(BuildSessionTarget.Build, new[] {app});
      builder.ExecuteBuildRequest(request);
      // Setting the state by hand drives the time map. The 20 ms sleep between Running and
      // Finished is the measured time, asserted as at least 15 ms to leave some slack.
      request.GetProject(app).State.Value = BuildRunState.Running;
      System.Threading.Thread.Sleep(20);
      request.GetProject(app).State.Value = BuildRunState.Finished;
      new ShowBuildTimeWindowActionHandler().Execute(ide.Context, () => { });
      var times = ((NestedAutomationWrapper) windows.GetItem<BuildTimeWindowDescriptor>().Instance.Content).Content.Value;
      // The tree is reached by reflection through a property named Tree; rows are read the same
      // way, through Project and BuildTime.
      var descriptor = ((BuildTimeTreeViewModel) times.GetType().GetProperty("Tree").GetValue(times)).Descriptor;
      ide.DataContexts.RegisterDataRule(ide.Lifetime, "Tree", TreeModelBrowser.TREE_MODEL_DESCRIPTOR, _ => descriptor);
      // Recalculating rebuilds the tree from the map; only App was built, so Lib has no row.
      new RecalculateBuildTimeTreeAction().Execute(ide.Context, () => { });
      var rows = descriptor.Model.Roots.Cast<TreeModelNode>().Select(node => node.DataValue).ToList();
      Assert.That(rows.Select(row => ((IProject) row.GetType().GetProperty("Project").GetValue(row)).Name), Is.EqualTo(new[] {"App"}));
      Assert.That((TimeSpan) rows[0].GetType().GetProperty("BuildTime").GetValue(rows[0]), Is.GreaterThanOrEqualTo(TimeSpan.FromMilliseconds(15)));
    }
  }
}
