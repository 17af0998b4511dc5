/*
 * Tool window content for build progress. It builds a solution builder dashboard view model from
 * the builder prototype, the incremental runner and its view model, and the build settings
 * manager, and hands that model to the automation wrapper base. It shows the shared smart progress
 * view model and passes false for the bar patcher flag that the build results window sets to true.
 */
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  internal sealed class BuildProgressToolWindowContent : NestedAutomationWrapper
  {
    public BuildProgressToolWindowContent(Lifetime lifetime,
      BuilderViewModelManager builderViewModelManager,
      IMelbeTraBuildSettingsManager enabledSettingManager,
      SolutionBuilderControllerPrototype solutionBuilderPrototype, IncrementalRunner incrementalRunner,
      IIncrementalRunnerViewModel incrementalRunnerViewModel)
      : base(new SolutionBuilderDashboardViewModel(lifetime, solutionBuilderPrototype, incrementalRunner,
          incrementalRunnerViewModel, enabledSettingManager, builderViewModelManager.ViewModel.SmartProgressViewModel, false))
    {
    }
  }
}
