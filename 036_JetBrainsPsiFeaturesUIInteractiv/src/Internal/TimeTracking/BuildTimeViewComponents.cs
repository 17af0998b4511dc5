/*
 * Wires up the build-time tool window. An empty descriptor type identifies the window, and
 * BuildTimeWindowContent wraps a BuildTimeViewModel, built from the lifetime, solution, locks and
 * project build-time map, as nested automation content. ShowBuildTimeWindowActionHandler activates
 * the window and is offered only while the data context contains a solution.
 */
using System.Windows.Threading;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.ViewModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking
{
  public class BuildTimeWindowDescriptor : ToolWindowDescriptor
  {
  }

  internal sealed class BuildTimeWindowContent : NestedAutomationWrapper
  {
    /// <summary>
    /// The view model is created once per content instance, with the arguments passed in the order
    /// its constructor takes: lifetime, solution, locks, map.
    /// </summary>
    public BuildTimeWindowContent(Lifetime lifetime,
      [NotNull] IProjectBuildTimeMap projectBuildTimeMap,
      ISolution solution,
      IShellLocks locks)
      : base(new BuildTimeViewModel(lifetime, solution, locks, projectBuildTimeMap))
    {
    }
  }

  [Action("Build Times", Icon = typeof (CommonThemedIcons.Hourglass))]
  [ZoneMarker]
  public class ShowBuildTimeWindowActionHandler
    : ActivateToolWindowActionHandler<BuildTimeWindowDescriptor>, IRequire<IWpfUIEnvZone>
  {
    /// <summary>
    /// Only the solution's presence decides availability; the presentation is left unchanged.
    /// </summary>
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.GetData(ProjectModelDataConstants.SOLUTION) !=  null;
    }
  }
}
