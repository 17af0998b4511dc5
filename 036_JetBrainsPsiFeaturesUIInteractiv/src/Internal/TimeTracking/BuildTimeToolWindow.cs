/*
 * Supplies the content of the build time tool window when the solution owner is a real one. Each
 * time content is needed, a new BuildTimeViewModel is created over the solution, the shell locks
 * and the project build time map, and its view is returned.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.UI.Extensions;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking
{
  [SolutionComponent]
  public class BuildTimeToolWindow
  {
    public BuildTimeToolWindow(
      [NotNull] Lifetime lifetime,
      [NotNull] ToolWindowManager toolWindowManager,
      [NotNull] BuildTimeWindowDescriptor descriptor,
      [NotNull] ISolutionOwner solutionOwner,
      [NotNull] ISolution solution,
      [NotNull] IProjectBuildTimeMap projectBuildTimeMap,
      [NotNull] IShellLocks locks
    )
    {
      // For an owner that is not real, nothing is registered and the window gets no content from
      // this component.
      if (!solutionOwner.IsRealSolutionOwner) return;

      // NotNull throws with the given message when the descriptor has no tool window class.
      var toolWindowClass = toolWindowManager.Classes[descriptor].NotNull("can't find tool window clas for BuildTimeWindowDescriptor");
      toolWindowClass.RegisterEmptyContent(lifetime, contentLifetime => new BuildTimeViewModel(contentLifetime, solution, locks, projectBuildTimeMap).CreateView());
    }
  }
}
