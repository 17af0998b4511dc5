/*
 * Adds a statistics-type selector and two notification labels to the solution coverage snapshot
 * view. The constructor builds the labels and a chain of nested reactive subscriptions: view mode,
 * then whether sessions exist, then the chosen statistics type, then the active session name and
 * its selection. Each inner subscription lives only as long as the outer value that created it, so
 * a change higher up tears down and rebuilds everything below it. CustomizeActionBar injects a
 * combo box that keeps the presenter's StatisticsType in sync in both directions. WrapMainControl
 * stacks the labels above the main control.
 */
namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Views
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Automation;
  using System.Windows.Controls;
  using System.Windows.Media;
  using JetBrains.Application.DataContext;
  using JetBrains.Application.UI.ActionSystem.ActionBar;
  using JetBrains.Application.UI.Actions;
  using JetBrains.Application.UI.Actions.ActionManager;
  using JetBrains.Application.UI.ActionsRevised.Loader;
  using JetBrains.Application.UI.Components;
  using JetBrains.Application.UI.Components.Theming;
  using JetBrains.Application.UI.PopupLayout;
  using JetBrains.Application.UI.PopupWindowManager;
  using JetBrains.DataFlow;
  using JetBrains.dotCover.Interactive.Presentation.Controls.Notifications;
  using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
  using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
  using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
  using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Actions.WorkspaceView;
  using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;
  using JetBrains.UI;
  using JetBrains.UI.Extensions;
  using JetBrains.UI.PopupLayout;
  using JetBrains.Util;

  [SnapshotPresentationComponent]
  internal class SolutionCoverageStatisticsTypeFeatureView :
    IActionBarCustomizingView,
    IMainControlWrappingFeatureView,
    IViewModeDependentFeatureView
  {
    private readonly Lifetime myLifetime;
    private readonly ISolutionCoverageStatisticsTypeFeaturePresenter myPresenter;

    private readonly IActionBarManager myActionBarManager;
    /// <summary>
    /// Both labels stay null when the workspace is not solution coverage; every member that touches
    /// them returns early in that case.
    /// </summary>
    private readonly NotificationLabel mySessionsInfoLabel;
    private readonly NotificationLabel myTestsWithMissingCoverageInfoFoundLabel;
    /// <summary>
    /// Written by SetViewMode; created before the early return below so SetViewMode works for any
    /// workspace.
    /// </summary>
    private readonly IProperty<SnapshotViewMode> myViewMode;

    public SolutionCoverageStatisticsTypeFeatureView(
      Lifetime lifetime,
      ISolutionCoverageStatisticsTypeFeaturePresenter presenter,
      IActionBarManager actionBarManager,
      IUIApplication uiApplication)
    {
      myLifetime = lifetime;
      myPresenter = presenter;
      myActionBarManager = actionBarManager;

      myViewMode = new Property<SnapshotViewMode>(lifetime, "SolutionCoverageStatisticsTypeFeatureView.ViewMode");

      // Without solution coverage, no labels, colour bindings or subscriptions are created.
      if (!myPresenter.IsSolutionCoverage)
        return;

      // Dock(Dock.Top) pins each label to the top of the DockPanel built in WrapMainControl.
      mySessionsInfoLabel = new NotificationLabel
      {
        NotificationType = NotificationType.Info,
        Margin = new Thickness(2, 2, 0, 4)
      }.Dock(Dock.Top);

      myTestsWithMissingCoverageInfoFoundLabel = new NotificationLabel
      {
        NotificationType = NotificationType.Warning,
        Margin = new Thickness(2, 2, 0, 4)
      }.Dock(Dock.Top);

      // Popups opened from the warning label's link are anchored to that label, below or above it,
      // and a fresh layouter is built for each popup context lifetime.
      var popupWindowContextSoutce = new PopupWindowContextSource(contextLifetime =>
        new SimplePopupWindowContext(contextLifetime, layouterLifetime =>
          new DockingLayouter(
            layouterLifetime, new AvalonAnchoringRect(layouterLifetime, myTestsWithMissingCoverageInfoFoundLabel,
              uiApplication.WindowsHookManager), Anchoring2D.AnchorBottomOrTop, 5, true)));

      myTestsWithMissingCoverageInfoFoundLabel.Message = "Coverage info for some tests is absent or outdated";
      // Each NotificationLinkInfo is a start offset and a length inside Message: 23 is the length
      // of "Coverage info for some ", so the 5 characters of "tests" become the link, and
      // rewording the message means recomputing both numbers.
      myTestsWithMissingCoverageInfoFoundLabel.LinksInfo = new List<NotificationLinkInfo>
      {
        new NotificationLinkInfo(23, 5,
          () => presenter.ShowTestsWithMissingCoverageInfo(
            popupWindowContextSoutce))
      };

      // Live colours emit again when the theme changes, so the handlers below repaint the labels
      // without rebuilding them.
      var colorProp = uiApplication.Theming.CreateLiveColor(lifetime, ThemeColor.ToolWindowForeground);
      var linkColorProp = uiApplication.Theming.CreateLiveColor(lifetime, ThemeColor.ControlLinkText);
      var pressedLinkColorProp = uiApplication.Theming.CreateLiveColor(lifetime, ThemeColor.ControlLinkTextPressed);

      colorProp.ForEachValue(lifetime, (lt, color) =>
      {
        var brush = new SolidColorBrush(color.WpfColor);
        // A frozen brush is read-only, so one instance can be shared by both labels.
        brush.Freeze();
        mySessionsInfoLabel.Foreground = brush;
        myTestsWithMissingCoverageInfoFoundLabel.Foreground = brush;
      });
      linkColorProp.ForEachValue(lifetime, (lt, color) =>
      {
        var brush = new SolidColorBrush(color.WpfColor);
        brush.Freeze();
        mySessionsInfoLabel.LinkForeground = brush;
        // Hover reuses the normal link brush, so links keep their colour when hovered.
        mySessionsInfoLabel.HoverLinkForeground = brush;
        myTestsWithMissingCoverageInfoFoundLabel.LinkForeground = brush;
        myTestsWithMissingCoverageInfoFoundLabel.HoverLinkForeground = brush;
      });
      pressedLinkColorProp.ForEachValue(lifetime, (lt, color) =>
      {
        var brush = new SolidColorBrush(color.WpfColor);
        brush.Freeze();
        mySessionsInfoLabel.PressedLinkForeground = brush;
        myTestsWithMissingCoverageInfoFoundLabel.PressedLinkForeground = brush;
      });

      // Each nested ForEachValue receives the outer value's lifetime; when an outer value changes,
      // that lifetime ends and every inner subscription and FlowIntoVisibility binding made under
      // it stops.
      myViewMode.ForEachValue(lifetime, (viewModeLifetime, viewMode) =>
      {
        // Outside the coverage tree view both labels are hidden and no further subscriptions are
        // made for that mode.
        if (viewMode != CoverageTreeViewMode.Value)
        {
          mySessionsInfoLabel.Visibility = myTestsWithMissingCoverageInfoFoundLabel.Visibility = Visibility.Collapsed;
          return;
        }

        presenter.SessionsExist.ForEachValue(viewModeLifetime, (valueLifetime, sessionsExist) =>
        {
          // With no sessions, the warning label is hidden and the info label turns into a warning
          // whose link, at offset 28 with length 23, covers "Open Unit Test Explorer".
          if (!sessionsExist)
          {
            myTestsWithMissingCoverageInfoFoundLabel.Visibility = Visibility.Collapsed;

            mySessionsInfoLabel.NotificationType = NotificationType.Warning;
            mySessionsInfoLabel.Message = "No open unit test sessions. Open Unit Test Explorer";
            mySessionsInfoLabel.LinksInfo = new List<NotificationLinkInfo>
            {
              new NotificationLinkInfo(28, 23, presenter.OpenUnitTestExplorer)
            };
            mySessionsInfoLabel.Visibility = Visibility.Visible;
          }
          else
          {
            presenter.StatisticsType.ForEachValue(valueLifetime, (statisticsTypeLifetime, statisticsType) =>
            {
              // For AllTests, the warning label follows TestsWithMissingCoverageInfoFound and the
              // info label is hidden, since there is no single session to name.
              if (statisticsType == StatisticsType.AllTests)
              {
                presenter.TestsWithMissingCoverageInfoFound.FlowIntoVisibility(statisticsTypeLifetime,
                  myTestsWithMissingCoverageInfoFoundLabel);
                mySessionsInfoLabel.Visibility = Visibility.Collapsed;
              }
              else
              {
                presenter.ActiveSessionName.ForEachValue(statisticsTypeLifetime,
                  (activeSessionLifetime, sessionName) =>
                  {
                    // A null or empty name means no session is active; the link at offset 29 spans
                    // the 23 characters of "Open Unit Test Sessions".
                    if (sessionName.IsNullOrEmpty())
                    {
                      myTestsWithMissingCoverageInfoFoundLabel.Visibility = Visibility.Collapsed;

                      mySessionsInfoLabel.NotificationType = NotificationType.Warning;
                      mySessionsInfoLabel.Message =
                        "No active unit test session. Open Unit Test Sessions";
                      mySessionsInfoLabel.LinksInfo = new List<NotificationLinkInfo>
                      {
                        new NotificationLinkInfo(29, 23, presenter.OpenUnitTestSessions)
                      };
                    }
                    else
                    {
                      // The link offset 34 below is the length of "Showing coverage info for
                      // session ", so with length sessionName.Length the link covers exactly the
                      // session name.
                      if (statisticsType == StatisticsType.SelectedSession)
                      {
                        // Bound to activeSessionLifetime, so this binding ends when the active
                        // session name changes.
                        presenter.TestsWithMissingCoverageInfoFound.FlowIntoVisibility(activeSessionLifetime,
                          myTestsWithMissingCoverageInfoFoundLabel);
                        mySessionsInfoLabel.NotificationType = NotificationType.Info;
                        mySessionsInfoLabel.Message = $"Showing coverage info for session {sessionName}";
                        mySessionsInfoLabel.LinksInfo = new List<NotificationLinkInfo>
                        {
                          new NotificationLinkInfo(34, sessionName.Length,
                            presenter.OpenUnitTestSessions)
                        };
                      }
                      else
                      {
                        // The SelectedTests case adds one more level: the text depends on whether
                        // the active session has a test selection, and this subscription ends when
                        // the session name changes.
                        presenter.ActiveSessionHasSelectedTests.ForEachValue(activeSessionLifetime,
                          (selectionLifetime, hasSelectedTests) =>
                          {
                            // Offset 39 below is the length of "There are no selected tests in
                            // session ", again placing the link on the name.
                            if (!hasSelectedTests)
                            {
                              myTestsWithMissingCoverageInfoFoundLabel.Visibility = Visibility.Collapsed;

                              mySessionsInfoLabel.NotificationType = NotificationType.Warning;
                              mySessionsInfoLabel.Message =
                                $"There are no selected tests in session {sessionName}";
                              mySessionsInfoLabel.LinksInfo = new List<NotificationLinkInfo>
                              {
                                new NotificationLinkInfo(39, sessionName.Length,
                                  presenter.OpenUnitTestSessions)
                              };
                            }
                            else
                            {
                              // Offset 52 below is the length of "Showing coverage info for
                              // selected tests in session ".
                              presenter.TestsWithMissingCoverageInfoFound.FlowIntoVisibility(
                                selectionLifetime,
                                myTestsWithMissingCoverageInfoFoundLabel);
                              mySessionsInfoLabel.NotificationType = NotificationType.Info;
                              mySessionsInfoLabel.Message =
                                $"Showing coverage info for selected tests in session {sessionName}";
                              mySessionsInfoLabel.LinksInfo = new List<NotificationLinkInfo>
                              {
                                new NotificationLinkInfo(52, sessionName.Length,
                                  presenter.OpenUnitTestSessions)
                              };
                            }
                          });
                      }
                    }
                  });

                // Made visible once per non-AllTests statistics type; the session-name branches
                // above only change its type, text and link, never its visibility.
                mySessionsInfoLabel.Visibility = Visibility.Visible;
              }
            });
          }
        });
      });
    }

    public void CustomizeActionBar(IActionBar actionBar, Lifetime lifetime)
    {
      // For other workspaces, the action bar is left unchanged.
      if (!myPresenter.IsSolutionCoverage)
        return;

      IActionDefWithId editFiltersAction =
        myActionBarManager.ActionManager.Defs.GetActionDef<SolutionCoverageEditFiltersAction>();
      // The combo box is inserted at the edit-filters action's index among the group's children,
      // placing it beside that action.
      int filtersActionPosition = actionBar.ActionGroup.RawChildren.ToList().IndexOf(editFiltersAction);
      ActionComboBox statisticsTypeComboBox = actionBar.InjectComboBox(filtersActionPosition, StatisticsTypeNames);

      // The items come from StatisticsTypeNames, so Key is the StatisticsType stored as the
      // selected value and Value is the text shown.
      statisticsTypeComboBox.SelectedValuePath = "Key";
      statisticsTypeComboBox.DisplayMemberPath = "Value";

      // A fixed automation id gives UI automation a stable way to find this combo box.
      statisticsTypeComboBox.SetValue(AutomationProperties.AutomationIdProperty, "CoverageStatisticsTypeComboBox");
      statisticsTypeComboBox.ToolTip = "Show coverage info for:";

      // Presenter-to-combo direction: the selection follows StatisticsType for as long as the
      // action bar's lifetime lasts.
      myPresenter.StatisticsType.ForEachValue(lifetime, (lt, statisticsType) =>
        statisticsTypeComboBox.SelectedValue = statisticsType);

      // Combo-to-presenter direction: the handler is attached now and detached when the action
      // bar's lifetime ends, so a discarded action bar stops writing to the presenter.
      lifetime.AddBracket(() => statisticsTypeComboBox.SelectionChanged += StatisticsTypeComboBoxSelectionChanged,
        () => statisticsTypeComboBox.SelectionChanged -= StatisticsTypeComboBoxSelectionChanged);

      void StatisticsTypeComboBoxSelectionChanged(object sender, SelectionChangedEventArgs args)
      {
        // The cast holds because every item's key comes from StatisticsTypeNames and is a
        // StatisticsType.
        myPresenter.StatisticsType.Value = (StatisticsType) statisticsTypeComboBox.SelectedValue;
        // Marking the event handled stops the routed SelectionChanged from bubbling further up the
        // visual tree.
        args.Handled = true;
      }
    }

    public int ActionBarCustomizingPriority => 0;

    public UIElement WrapMainControl(UIElement control)
    {
      if (!myPresenter.IsSolutionCoverage)
        return control;

      // Labels are added before the main control because a DockPanel lets its last child fill the
      // remaining space by default, so the control gets what the two top-docked labels leave.
      var controlWithLabels = new DockPanel();
      // When the view's lifetime ends, the panel drops its children, detaching the labels and the
      // wrapped control.
      myLifetime.AddAction(controlWithLabels.Children.Clear);
      controlWithLabels.Children.Add(mySessionsInfoLabel);
      controlWithLabels.Children.Add(myTestsWithMissingCoverageInfoFoundLabel);
      controlWithLabels.Children.Add(control);
      return controlWithLabels;
    }

    public int MainControlWrappingPriority => 0;

    public void SetViewMode(SnapshotViewMode viewMode)
    {
      // Drives the view-mode subscription set up in the constructor; for workspaces other than
      // solution coverage nothing listens to it.
      myViewMode.Value = viewMode;
    }

    /// <summary>
    /// Display names for the combo box, one per StatisticsType value that the constructor's
    /// branches handle.
    /// </summary>
    internal static readonly IDictionary<StatisticsType, string> StatisticsTypeNames =
      new Dictionary<StatisticsType, string>
      {
        {StatisticsType.AllTests, "All Tests in All Sessions"},
        {StatisticsType.SelectedSession, "All Tests in Active Session"},
        {StatisticsType.SelectedTests, "Selected Tests in Active Session"}
      };
  }
}
