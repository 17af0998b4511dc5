/*
 * Runs the build-selection, cancel and per-project heuristic actions through their Update and
 * Execute methods against a BuilderSolution's data context. The first test registers a selection
 * rule and turns on the MelbeTra build setting. It then follows one request from build through
 * cancel, and turns the setting off to check that the build action hands the command on. The
 * second test changes the array behind a results-row rule. It checks which of the always, never
 * and default actions each combination of one, several or no rows offers.
 */
using System.Linq;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Features.RunConfig;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Interaction;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Actions;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Tests
{
  public class BuildActionsTests
  {
    /// <summary>The IDE's debugger, run configurations and own builder, none of them busy.</summary>
    private sealed class Host : IDebugModeChecker, IRunConfigManager, IDefaultBuildingStateChecker
    {
      public bool IsInDebugMode() => false;
      public IProperty<IRunConfig> ActiveConfig { get; } = new Property<IRunConfig>("ActiveConfig");
      public bool CanCheckDefaultBuildingState() => true;
      public bool DefaultBuildIsRunning() => false;
    }

    [Test]
    public void BuildingTheSelectionRunsARequestOfItsProjectsThatCancelAborts()
    {
      // Host is registered into the shell container, so the builder's services see no debug
      // session and no default build running.
      using var ide = new BuilderSolution(new Host());
      var app = ide.AddProject("App");
      ide.AddProject("Lib");
      // The selection rule answers with app for the project-model element, so building the
      // selection targets only App even though Lib is also in the solution.
      ide.DataContexts.RegisterDataRule(ide.Lifetime, "Selection", ProjectModelDataConstants.PROJECT_MODEL_ELEMENT, _ => app);
      ide.Get<IMelbeTraBuildSettingsManager>().MelbeTraBuildIsUsed.Value = true;
      IExecutableAction build = new SolBuilderBuildActionsBuildSelection();
      IExecutableAction cancel = new SolBuilderCancelAction();
      // The third argument is the overridden command's own answer. Build returns true although
      // that answer is false, and cancel returns false although it is true, because no request is
      // running yet.
      Assert.That(build.Update(ide.Context, new ActionPresentation(), () => false), Is.True);
      Assert.That(cancel.Update(ide.Context, new ActionPresentation(), () => true), Is.False);

      // The handed-on delegate fails the test if it is called: while the MelbeTra build is on,
      // Execute must handle the command itself.
      build.Execute(ide.Context, () => Assert.Fail("the IDE's build"));
      // The request Execute started is kept so that cancellation can be checked on it, and so the
      // last assertion can show that no new request replaced it.
      var request = ide.Get<ISolutionBuilder>().RunningRequest.Value;
      Assert.That(request.BuildSessionTarget, Is.SameAs(BuildSessionTarget.Build));
      Assert.That(request.Projects.Select(p => p.Project), Is.EqualTo(new[] {app}));
      Assert.That(cancel.Update(ide.Context, new ActionPresentation(), () => false), Is.True);

      cancel.Execute(ide.Context, () => Assert.Fail("the IDE's cancel"));
      Assert.That(request.HasCancelled.Value, Is.True);
      Assert.That(ide.Get<BuildIsRunning>().BuildIsRunnning.Value, Is.False);

      // With the IDE's builder chosen, the command it overrides runs instead.
      ide.Get<IMelbeTraBuildSettingsManager>().MelbeTraBuildIsUsed.Value = false;
      var handedOn = false;
      // With the setting off, Execute calls the handed-on delegate, and RunningRequest still holds
      // the cancelled request, so no new request was made.
      build.Execute(ide.Context, () => handedOn = true);
      Assert.That(handedOn, Is.True);
      Assert.That(ide.Get<ISolutionBuilder>().RunningRequest.Value, Is.SameAs(request));
    }

    [Test]
    public void ProjectsAreAlwaysOrNeverBuiltOneAtATime()
    {
      using var ide = new BuilderSolution();
      var app = ide.AddProject("App");
      var lib = ide.AddProject("Lib");
      var selected = new[] {app};
      // The lambda reads selected on each query, so reassigning the array later changes what the
      // actions see without registering the rule again.
      ide.DataContexts.RegisterDataRule(ide.Lifetime, "Results' rows", ProjectElementBuildStateData.VIEW_MODEL_NEW, _ => selected);
      var heuristics = ide.Get<ExceptionalProjectBuildHeuristicHolder>();
      IExecutableAction always = new AlwaysBuildProjectElementAction(), never = new NeverBuildProjectElementAction(),
        byDefault = new SetDefaultHeuristicProjectElementAction();
      // Update results come back in the order always, never, default; null is passed where the
      // overridden command's answer would go.
      bool[] Available() => new[] {always, never, byDefault}.Select(a => a.Update(ide.Context, new ActionPresentation(), null)).ToArray();

      // With no heuristic set, always and never are offered and reset is not. After always runs,
      // always is hidden and reset is offered.
      Assert.That(Available(), Is.EqualTo(new[] {true, true, false}));
      always.Execute(ide.Context, null);
      Assert.That(Available(), Is.EqualTo(new[] {false, true, true}));
      never.Execute(ide.Context, null);
      // never replaces always for app rather than adding to it, and lib keeps no heuristic.
      Assert.That(new[] {heuristics.IsAlwaysBuild(app), heuristics.IsNeverBuild(app), heuristics.IsNeverBuild(lib)}, Is.EqualTo(new[] {false, true, false}));
      byDefault.Execute(ide.Context, null);
      Assert.That(Available(), Is.EqualTo(new[] {true, true, false}));

      // Several rows, or none, offer no heuristic.
      selected = new[] {app, lib};
      Assert.That(Available(), Is.EqualTo(new[] {false, false, false}));
      selected = new IProject[0];
      Assert.That(Available(), Is.EqualTo(new[] {false, false, false}));
    }
  }
}
