/*
 * A WPF dock panel that shows either an empty-state control or a grid holding the presenter's
 * workspace view above a stack of notification labels. The constructor combines two live
 * conditions, a non-null workspace presentation or a non-empty notification list, and rebuilds all
 * children whenever that combined value changes. Every subscription made for one value is bound to
 * that value's lifetime, so it ends when the content is rebuilt. Theme colours are followed live
 * for the backgrounds and the label text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.Controls.Notifications;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;
using JetBrains.UI.Extensions;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Views
{
  internal class SolutionCoverageBrowserView : DockPanel
  {
    [NotNull] private readonly IActionManager myActionManager;
    [NotNull] private readonly IUIApplication myUIApplication;

    [CanBeNull] private Panel myNotificationsContainer;
    [CanBeNull] private Panel myWorkspacePresentationContainer;

    public SolutionCoverageBrowserView(
      [NotNull] Lifetime lifetime,
      [NotNull] ISolutionCoverageBrowserPresenter presenter,
      [NotNull] IActionManager actionManager,
      [NotNull] IUIApplication uiApplication)
    {
      myActionManager = actionManager;
      myUIApplication = uiApplication;
      var isContentAvailable = presenter.WorkspacePresentation.CreateIsNotNull(lifetime);
      var isAnyNotification = presenter.Notifications.CreateIsNotEmpty(lifetime);
      // The content stays shown while either condition holds, so notifications can appear even
      // with no workspace presentation.
      var isContentController = PropertyBinding.CreateOr(lifetime, isContentAvailable, isAnyNotification);
      // A new value ends the previous valueLt, which tears down the old content's subscriptions
      // before the replacement is built.
      isContentController.ForEachValue(lifetime, (valueLt, value) =>
      {
        if (!value)
        {
          CreateEmptyContent(valueLt);
          return;
        }

        // This must run before the subscriptions below, because it creates the containers they
        // write into.
        CreateContent(valueLt);

        // The workspace container is filled only through this handler, which swaps the hosted
        // control on each change.
        presenter.WorkspacePresentation.Change.Advise_HasNew(valueLt, args => { UpdateWorkspacePresentation(args.New); });

        presenter.Notifications.View(valueLt, (notificationLt, notification) =>
        {
          var notificationLabel = CreateNotificationLabel(notificationLt, notification);
          // Inserting at index 0 puts the newest notification at the top of the vertical stack.
          myNotificationsContainer.Children.Insert(0, notificationLabel);
          myNotificationsContainer.Visibility = Visibility.Visible;

          // When a notification's lifetime ends, its label is removed, and the panel is collapsed
          // once no labels remain.
          notificationLt.AddAction(() =>
          {
            myNotificationsContainer.Children.Remove(notificationLabel);
            if (myNotificationsContainer.Children.Count == 0)
              myNotificationsContainer.Visibility = Visibility.Collapsed;
          });
        });
      });
    }

    private void CreateEmptyContent([NotNull] Lifetime lifetime)
    {
      // Clearing drops whichever content, empty or full, the previous value built.
      Children.Clear();
      var visibleContent = new SolutionCoverageBrowserEmptyContent(lifetime, myActionManager, myUIApplication);
      Children.Add(new EitherControl(lifetime, visibleContent));
    }

    private void CreateContent([NotNull] Lifetime lifetime)
    {
      Children.Clear();
      // Row 0 takes all remaining height for the workspace view, and row 1 sizes itself to the
      // notifications.
      var contentGrid = new Grid
      {
        RowDefinitions =
        {
          new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
          new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
        }
      };

      myNotificationsContainer = new StackPanel
      {
        Orientation = Orientation.Vertical,
        Margin = new Thickness(2, 0, 0, 4)
      };
      contentGrid.Children.Add(myNotificationsContainer.InGrid(row: 1, column: 0));

      myWorkspacePresentationContainer = new DockPanel();
      contentGrid.Children.Add(myWorkspacePresentationContainer.InGrid(row: 0, column: 0));

      // Bound to the per-value lifetime, so the subscription ends when the grid is replaced.
      var backgroundColor = myUIApplication.Theming.CreateLiveColor(lifetime, ThemeColor.ToolWindowBackground);
      backgroundColor.ForEachValue(lifetime, (lt, color) =>
      {
        var brush = new System.Windows.Media.SolidColorBrush(color.WpfColor);
        // One frozen, unmodifiable brush is shared by all three elements.
        brush.Freeze();
        contentGrid.Background = brush;
        myNotificationsContainer.Background = brush;
        myWorkspacePresentationContainer.Background = brush;
      });

      Children.Add(contentGrid);
    }

    [NotNull]
    private UIElement CreateNotificationLabel([NotNull] Lifetime lifetime, [NotNull] Notification notification)
    {
      var notificationLabel = new NotificationLabel
      {
        VerticalAlignment = VerticalAlignment.Top,
        Margin = new Thickness(0, 1, 0, 0),
        NotificationType = notification.Type,
        Message = notification.Message,
        LinksInfo = notification.LinkInfo != null ? new[] {notification.LinkInfo} : null
      };

      var foreground = myUIApplication.Theming.CreateLiveColor(lifetime, ThemeColor.ToolWindowForeground);
      foreground.ForEachValue(lifetime, (lt, color) => { notificationLabel.Foreground = new System.Windows.Media.SolidColorBrush(color.WpfColor); });

      var linkForeground = myUIApplication.Theming.CreateLiveColor(lifetime, ThemeColor.ControlLinkText);
      linkForeground.ForEachValue(lifetime, (lt, color) =>
      {
        var brush = new System.Windows.Media.SolidColorBrush(color.WpfColor);
        brush.Freeze();
        // The same brush is used for normal and hovered links, so hovering does not change the
        // link colour.
        notificationLabel.LinkForeground = brush;
        notificationLabel.HoverLinkForeground = brush;
      });

      return notificationLabel;
    }

    private void UpdateWorkspacePresentation([CanBeNull] IWorkspacePresentation presentation)
    {
      // The old view is removed before the null check, so a null presentation leaves the container
      // empty.
      myWorkspacePresentationContainer.Children.Clear();
      if (presentation == null)
        return;

      // The hosted control comes from the IWorkspaceView component that the presentation exposes.
      var workspaceView = presentation.GetComponent<IWorkspaceView>();
      myWorkspacePresentationContainer.Children.Add(workspaceView.Control);
    }
  }
}
