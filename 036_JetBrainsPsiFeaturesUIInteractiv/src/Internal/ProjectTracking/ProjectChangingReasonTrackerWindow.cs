/*
 * Supplies the content of the project-changing-reason tracker tool window, but only when the
 * solution owner is a real one. Each time the window's content is created, a new tracker view
 * model is built and its view is returned. That view model gets the content's own lifetime, the
 * shell locks, the solution and the reason storage.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Caches;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.UI.Extensions;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking
{
  [SolutionComponent]
  public class ProjectChangingReasonTrackerWindow
  {
    private readonly ToolWindowClass myToolWindowClass;

    public ProjectChangingReasonTrackerWindow(
      [NotNull] Lifetime lifetime,
      [NotNull] ToolWindowManager toolWindowManager,
      [NotNull] ProjectChangingReasonTrackerWindowDescriptor descriptor,
      [NotNull] ISolutionOwner solutionOwner,
      [NotNull] ISolution solution,
      [NotNull] ISolutionCaches solutionCaches,
      [NotNull] IShellLocks locks,
      IProjectChangingReasonStorage projectChangingReasonStorage
    )
    {
      // When the owner is not a real solution owner, the constructor stops here, so no content is
      // registered and myToolWindowClass stays null.
      if (!solutionOwner.IsRealSolutionOwner) return;

      // NotNull throws with this message if no tool window class is registered for the descriptor,
      // so a missing class fails at construction time.
      myToolWindowClass = toolWindowManager.Classes[descriptor].NotNull("can't find tool window clas for NuGetBrowserDescriptor");
      // The registration is bound to the component lifetime, while each view model receives the
      // content lifetime, so it ends when that content is disposed.
      myToolWindowClass.RegisterEmptyContent(lifetime, contentLifetime => new ProjectChangingReasonTrackerViewModel(contentLifetime, locks, solution, projectChangingReasonStorage).CreateView());
    }
  }
}
