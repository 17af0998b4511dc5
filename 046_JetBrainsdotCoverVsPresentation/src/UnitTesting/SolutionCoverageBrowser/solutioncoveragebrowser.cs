/*
 * Wires the "Unit Test Coverage" tool window into a solution. Each window instance gets its own
 * presenter and view, scoped to that instance's lifetime. Showing the window can be requested two
 * ways: the presenter's ActivationRequested shows its own instance, and the solution-wide
 * activator shows the window class. The descriptor sets the window as multi-instance, docked at
 * the bottom, with visibility remembered per solution.
 */
using JetBrains.Application;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.dotCover.Ide.Core.Resources;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.DataFlow;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionManager;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Views;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Util.Logging;
using JetBrains.Application.UI.Components;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser
{
  [SolutionComponent]
  class SolutionCoverageBrowser
  {
    public SolutionCoverageBrowser(
      Lifetime lifetime,
      ISolutionOwner solutionOwner,
      SolutionCoverageBrowserToolWindowDescriptor toolWindowDescriptor,
      ToolWindowManager toolWindowManager,
      ISolutionCoverageBrowserActivator solutionCoverageBrowserActivator,
      ISolutionCoverageWorkspaceController solutionCoverageWorkspaceController,
      ISolutionCoverageNotificationsSink solutionCoverageNotificationsSink,
      ISolutionCoverageMissingCoverageInfoTracker solutionCoverageMissingCoverageInfoTracker,
      PopupTestsViewer.PopupTestsViewer popupTestsViewer,
      IWorkspacePresentationFactory workspacePresentationFactory,
      IUnitTestSessionRepository unitTestSessionRepository,
      IUnitTestSessionConductor unitTestSessionConductor,
      IActionManager actionManager,
      IUIApplication uiApplication)      
    {
      // Nothing is registered unless the solution owner is a real one, so neither the window nor
      // the activation handler exists otherwise.
      if (!solutionOwner.IsRealSolutionOwner)
        return;

      var toolWindowClass = toolWindowManager.Classes[toolWindowDescriptor];

      // The factory runs once for each window instance. The lifetime lt ends with that instance,
      // and with it the presenter, the view and the subscriptions made inside.
      toolWindowClass.RegisterInstance(lifetime, null, null, (lt, twi) =>
        {
          var presenter = new SolutionCoverageBrowserPresenter(
            lt,
            solutionCoverageNotificationsSink,
            solutionCoverageWorkspaceController,
            workspacePresentationFactory,
            new object[]
            {
              unitTestSessionRepository,
              unitTestSessionConductor,
              solutionCoverageMissingCoverageInfoTracker,
              popupTestsViewer,
              solutionCoverageNotificationsSink
            });
          var view = new SolutionCoverageBrowserView(lt, presenter, actionManager, uiApplication);

          // Activation raised by this instance's presenter shows only this instance.
          presenter.ActivationRequested.Advise(lt, () => { twi.Show(true); });

          return new EitherControl(view);
        });

      solutionCoverageBrowserActivator.ActivationRequested.Advise(lifetime,
        () =>
        {
          // The request may arrive on any thread, so showing the window is run on the UI thread,
          // either at once or queued. Nothing runs after the solution's lifetime ends.
          uiApplication.Threading.ExecuteOrQueue(lifetime, "SolutionCoverageBrowser.ActivationRequested",
            () => toolWindowClass.Show(true));
        });
    }
  }

  /// <summary>
  /// Window metadata: a bottom-docked, multi-instance window whose visibility is stored per
  /// solution.
  /// </summary>
  [ToolWindowDescriptor(
    ProductNeutralId = "SolutionCoverageBrowser",
    Text = "Unit Test Coverage",
    VisibilityPersistenceScope = ToolWindowVisibilityPersistenceScope.Solution,
    InitialDocking = ToolWindowInitialDocking.Bottom,
    Type = ToolWindowType.MultiInstance,
    Icon = typeof(UnitTestingCoverageThemedIcons.UnitTestCoverage))]
  public class SolutionCoverageBrowserToolWindowDescriptor : ToolWindowDescriptor
  {
    public SolutionCoverageBrowserToolWindowDescriptor(IApplicationHost applicationHost) : base(applicationHost)
    {
    }
  }
}
