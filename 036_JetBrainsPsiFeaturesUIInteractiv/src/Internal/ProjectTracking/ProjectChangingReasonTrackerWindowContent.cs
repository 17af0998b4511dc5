/*
 * Builds the content shown in the project changes tracker tool window. It wraps a new
 * ProjectChangingReasonTrackerViewModel in an automation wrapper. Each content instance gets its
 * own view model, which shares the caller's lifetime, locks, solution and change-reason storage.
 */
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking.ViewModel;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking
{
  public sealed class ProjectChangingReasonTrackerWindowContent : NestedAutomationWrapper
  {
    public ProjectChangingReasonTrackerWindowContent(Lifetime lifetime, IShellLocks locks, ISolution solution,
      IProjectChangingReasonStorage projectChangingReasonStorage)
      : base(
        new ProjectChangingReasonTrackerViewModel(lifetime, locks, solution, projectChangingReasonStorage))
    {
    }
  }
}
