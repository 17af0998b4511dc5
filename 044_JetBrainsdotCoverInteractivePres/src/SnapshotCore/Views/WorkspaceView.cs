/*
 * Builds the workspace tool window as a dock panel with an action bar on top, a notification label
 * at the bottom and the main content filling the rest, all coloured from the current theme.
 * Whenever the snapshot presentation container changes, feature views taken from it are merged
 * with the injected ones and sorted by priority. They then customize the action bar, contribute
 * main content and wrap it. Only the enabled contribution matching the presenter's current view
 * mode is shown, with a fallback to the first non-dynamic mode. Key presses are passed to every
 * key handler, and data-rule requests are answered from the presenter and the shown contribution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Common.Util;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.Controls.Notifications;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.Lifetimes;
using JetBrains.UI.DataContext;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using IInitializableFeatureView = JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface.IInitializableFeatureView;


namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views
{
  [WorkspacePresentationComponent]
  internal class WorkspaceView : DockPanel, IWorkspaceView
  {
    private readonly IWorkspacePresenter myPresenter;
    private readonly IEnumerable<IFeatureView> myWorkspaceViews;
    private readonly IReadOnlyCollection<IWorkspaceKeyHandler> myWorkspaceKeyHandlers;
    private readonly IActionBarManager myActionBarManager;
    private readonly IUIApplication myEnvironment;
    private readonly ContentPresenter myActionBarContainer;
    private readonly Panel myMainControlContainer;
    private readonly NotificationLabel myCommunicationIssueNotificationLabel;

    public WorkspaceView(Lifetime lifetime,
                         [NotNull] IWorkspacePresenter presenter,
                         [NotNull] IEnumerable<IFeatureView> workspaceViews,
                         [NotNull] ISnapshotPresentationProvider snapshotPresentationProvider,
                         [NotNull] IEnumerable<IWorkspaceKeyHandler> workspaceKeyHandlers,
                         [NotNull] ISnapshotDialogManager snapshotDialogManager,
                         [NotNull] IActionBarManager actionBarManager,
                         [NotNull] IUIApplication environment)
    {
      if (snapshotPresentationProvider == null)
        throw new ArgumentNullException(nameof(snapshotPresentationProvider));
      if (snapshotDialogManager == null)
        throw new ArgumentNullException(nameof(snapshotDialogManager));
      if (workspaceKeyHandlers == null)
        throw new ArgumentNullException(nameof(workspaceKeyHandlers));
      myPresenter = presenter ?? throw new ArgumentNullException(nameof(presenter));
      myWorkspaceViews = workspaceViews ?? throw new ArgumentNullException(nameof(workspaceViews));
      // Copies the handlers into a list so their count is known and later enumeration sees a fixed
      // set.
      myWorkspaceKeyHandlers = new JetList<IWorkspaceKeyHandler>(workspaceKeyHandlers);
      myActionBarManager = actionBarManager;
      myEnvironment = environment;

      // Answers data-rule requests raised inside this panel with the presenter's rules, for as
      // long as the lifetime lasts.
      this.PushHandler(lifetime, GetDataRulesEventArgs.GetDataRulesEvent,
        new GetDataRulesEventArgs.GetDataRulesEventHandler((sender, args) => args.DataRules.AddRange(presenter.GetDataRules())));

      // The main container is added last, so it takes the space left after the top bar and bottom
      // label. Adding it earlier would change the layout.
      LastChildFill = true;

      myActionBarContainer = new ContentPresenter();
      myActionBarContainer.Dock(Dock.Top);
      Children.Add(myActionBarContainer);

      myCommunicationIssueNotificationLabel = new NotificationLabel
      {
        VerticalAlignment = VerticalAlignment.Bottom,
        Margin = new Thickness(left: 2, top: 1, right: 2, bottom: 4)
      };
      myCommunicationIssueNotificationLabel.Dock(Dock.Bottom);
      Children.Add(myCommunicationIssueNotificationLabel);

      myMainControlContainer = new DockPanel();
      Children.Add(myMainControlContainer);

      var colorProperty = environment.Theming.CreateLiveColor(lifetime, ThemeColor.ToolWindowBackground);
      // One frozen brush is shared by the panel, the main container and the label, so all three
      // show the same tool window background.
      colorProperty.Change.Advise_NewNotNull(lifetime, x =>
        {
          var opaqueBrush = new SolidColorBrush(x.New.WpfColor);
          opaqueBrush.Freeze();
          var background = (Brush)opaqueBrush;
          Background = background;
          myMainControlContainer.Background = background;
          myCommunicationIssueNotificationLabel.Background = background;
        });

      colorProperty = environment.Theming.CreateLiveColor(lifetime, ThemeColor.ToolWindowForeground);
      colorProperty.ForEachValue(lifetime, (lt, color) => myCommunicationIssueNotificationLabel.Foreground = new SolidColorBrush(color.WpfColor));

      colorProperty = environment.Theming.CreateLiveColor(lifetime, ThemeColor.ControlLinkText);
      // Link and hover colours use the same brush, so links do not change colour on hover.
      colorProperty.ForEachValue(lifetime, (lt, color) =>
      {
        var opaqueBrush = new SolidColorBrush(color.WpfColor);
        opaqueBrush.Freeze();
        myCommunicationIssueNotificationLabel.LinkForeground = opaqueBrush;
        myCommunicationIssueNotificationLabel.HoverLinkForeground = opaqueBrush;
      });

      // UpdateViews runs for each container value, with a lifetime that ends when the next value
      // arrives. That is when the cleanup registered at the end of UpdateViews clears the old
      // content.
      snapshotPresentationProvider.SnapshotPresentationContainer.ForEachValue(lifetime, UpdateViews);
      presenter.CommunicationIssueNotification.ForEachValue(lifetime,
        (lt, notification) => UpdateCommunicationIssueNotificationLabel(notification));

      Name = nameof(WorkspaceView);
    }


    public UIElement Control
    {
      get { return this; }
    }


    /// <summary>
    /// Every handler sees every key before the base handling runs. No handler can keep later
    /// handlers from being called.
    /// </summary>
    protected override void OnPreviewKeyDown([NotNull] KeyEventArgs args)
    {
      if (myWorkspaceKeyHandlers.Count > 0)
        foreach (var workspaceKeyHandler in myWorkspaceKeyHandlers)
          workspaceKeyHandler.Handle(args.Key);
      base.OnPreviewKeyDown(args);
    }


    private void UpdateCommunicationIssueNotificationLabel([CanBeNull] Notification notification)
    {
      if (notification == null)
      {
        // Hidden, unlike Collapsed, keeps the label's layout space, so the main area does not
        // resize when a notification appears or goes away.
        myCommunicationIssueNotificationLabel.Visibility = Visibility.Hidden;
        return;
      }

      myCommunicationIssueNotificationLabel.Visibility = Visibility.Visible;
      myCommunicationIssueNotificationLabel.NotificationType = notification.Type;
      myCommunicationIssueNotificationLabel.Message = notification.Message;
      // A new list is assigned even when there is no link, so a link from an earlier notification
      // does not linger.
      var linksInfo = new JetList<NotificationLinkInfo>(1);
      if (notification.LinkInfo != null)
        linksInfo.Add(notification.LinkInfo);
      myCommunicationIssueNotificationLabel.LinksInfo = linksInfo;
    }

    private void UpdateViews(Lifetime lifetime, [CanBeNull] ILightContainer snapshotPresentationContainer)
    {
      // With no container nothing is built; content from the previous container was already
      // cleared when its lifetime ended.
      if (snapshotPresentationContainer == null)
        return;

      var actualWorkspaceViews = snapshotPresentationContainer.GetComponents<IFeatureView>().ToArray();
      // Only views from the container are initialized here, before any of them is used below;
      // injected views are not.
      foreach (var initializableFeatureView in actualWorkspaceViews.OfType<IInitializableFeatureView>())
        initializableFeatureView.Initialize();

      // Injected views come first. OrderBy is stable, so views with equal priority keep this
      // order.
      var allWorkspaceViews = myWorkspaceViews.Concat(actualWorkspaceViews).ToArray();

      // Each view-mode-dependent view is told every view mode change until this container's
      // lifetime ends.
      foreach (var view in allWorkspaceViews.OfType<IViewModeDependentFeatureView>())
        myPresenter.ViewMode.ForEachValue(lifetime, (viewModeLifetime, viewMode) => view.SetViewMode(viewMode));

      var actionBarContributingViews = allWorkspaceViews.OfType<IActionBarCustomizingView>()
                                                        .OrderBy(view => view.ActionBarCustomizingPriority)
                                                        .ToArray();

      var mainControlContributingViews = allWorkspaceViews.OfType<IMainControlContributingFeatureView>()
                                                          .OrderBy(view => view.MainControlContributingPriority).ToArray();

      var mainControlWrappingViews = allWorkspaceViews.OfType<IMainControlWrappingFeatureView>()
                                                      .OrderBy(view => view.MainControlWrappingPriority)
                                                      .ToArray();

      // The action bar is built only when an action group with this id is defined; otherwise the
      // top area stays empty.
      if (myActionBarManager.ActionManager.Defs.TryGetActionDefById("WorkspaceView.ActionGroup") is IActionGroupDef actionGroupDef)
      {
        var actionBar = myActionBarManager.CreateActionBar(lifetime, actionGroupDef, true, myPresenter.GetDataRules);
        // Customizers run in ascending priority, so higher-priority views act last on the bar.
        foreach (var view in actionBarContributingViews)
          view.CustomizeActionBar(actionBar, lifetime);
        myActionBarContainer.Content = actionBar;
      }

      var mainControlContributionsContainer = new DockPanel();
      // Enabled is read once here; a view that changes it later is not picked up until the
      // container changes.
      var enabledContributingViews = mainControlContributingViews.Where(view => view.Enabled).ToArray();

      myPresenter.ViewMode.ForEachValue(lifetime, (viewModeLifetime, newViewMode) =>
      {
        mainControlContributionsContainer.Children.Clear();
        if (newViewMode == null)
        {
          SetFirstValidViewMode();
          return;
        }

        // Takes the first enabled view with this mode, skipping dynamic views that are currently
        // not visible. If the only view for mode M is dynamic and hidden, there is no target and
        // the fallback runs.
        var targetView = enabledContributingViews.FirstOrDefault(view => view.ViewMode == newViewMode && (!(view is IDynamicMainControlContributingFeatureView dynamicView) || dynamicView.Visible.Value));
        if (targetView == null)
        {
          SetFirstValidViewMode();
          return;
        }

        // If the shown dynamic view becomes hidden while its mode is active, the fallback runs
        // once.
        if (targetView is IDynamicMainControlContributingFeatureView staydynamicView)
          staydynamicView.Visible.WhenFalseOnce(viewModeLifetime, SetFirstValidViewMode);

        var targetViewContent = targetView.GetMainControlContribution();
        mainControlContributionsContainer.Children.Add(targetViewContent);
        // Data rules from the shown contribution are offered only while this view mode lasts.
        mainControlContributionsContainer.PushHandler(viewModeLifetime, GetDataRulesEventArgs.GetDataRulesEvent,
          new GetDataRulesEventArgs.GetDataRulesEventHandler((sender, args) =>
        {
          var contributionDataRules = targetView.GetMainControlContributionDataRules();
          args.DataRules.AddRange(contributionDataRules);
        }));

        // The fallback is posted to the dispatcher rather than set inside the ViewMode change
        // handler. It picks the mode of the first enabled non-dynamic view.
        void SetFirstValidViewMode() => myEnvironment.ShellLocks.Dispatcher.BeginInvoke(lifetime, "WorkspaceView.SetFirstValidViewMode", () =>
          myPresenter.ViewMode.Value = enabledContributingViews.First(view => !(view is IDynamicMainControlContributingFeatureView)).ViewMode);
      });

      // Wrappers apply in ascending priority, each wrapping the previous result. With priorities 1
      // and 2 the result is view2.Wrap(view1.Wrap(container)), so the highest priority is
      // outermost; with no wrappers the container is used as is.
      var result = mainControlWrappingViews.Aggregate((UIElement)mainControlContributionsContainer, (control, view) => view.WrapMainControl(control));
      myMainControlContainer.Children.Add(result);

      // Clears the action bar and main area when this container's lifetime ends, so the next call
      // starts from empty.
      lifetime.AddAction(() =>
      {
        myActionBarContainer.Content = null;
        myMainControlContainer.Children.Clear();
      });
    }
  }
}
