/*
 * WPF view that puts a warning banner above the coverage tree while any nodes are manually
 * excluded. The banner's link calls the presenter's reset action. Its visibility is set once from
 * HasManuallyExcludedNodes and then recomputed on each HasManuallyExcludedNodesChanged signal.
 * Four live theme colors keep the banner's background, text and link brushes in line with the
 * current theme. WrapMainControl places the banner and the tree in a dock panel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.Controls.Notifications;
using JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
using JetBrains.Lifetimes;
using JetBrains.UI.Extensions;

namespace JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Views
{
  [SnapshotPresentationComponent]
  internal class FilterableCoverageTreeFeatureView : IMainControlWrappingFeatureView
  {
    public FilterableCoverageTreeFeatureView([NotNull] Lifetime lifetime,
                                             [NotNull] IFilterableCoverageTreeFeaturePresenter presenter,
                                             [NotNull] IUIApplication environment)
    {
      if (environment == null)
        throw new ArgumentNullException("environment");

      // Kept so the visibility subscription below is bound to the same lifetime as the theme
      // subscriptions.
      myLifetime = lifetime;

      // The single link in the message runs the presenter's reset action when clicked.
      myExcludedNodesLabel = new NotificationLabel
      {
        NotificationType = NotificationType.Warning,
        Message = "Coverage tree has excluded nodes. Show all nodes",
        Margin = new Thickness(2, 2, 0, 4),
        LinksInfo = new List<NotificationLinkInfo>
        {
          new NotificationLinkInfo(34, 14, presenter.ResetManuallyExcludedNodes)
        }
      };
      // Docked at the top, so in the panel built by WrapMainControl the banner sits above the
      // tree.
      myExcludedNodesLabel.Dock(Dock.Top);

      var backgroundColor = environment.Theming.CreateLiveColor(lifetime, ThemeColor.ToolWindowBackground);
      var foregroundColor = environment.Theming.CreateLiveColor(lifetime, ThemeColor.ToolWindowForeground);
      var linkColor = environment.Theming.CreateLiveColor(lifetime, ThemeColor.ControlLinkText);
      var pressedLinkColor = environment.Theming.CreateLiveColor(lifetime, ThemeColor.ControlLinkTextPressed);
      // Each theme change creates a new brush. Freezing it makes it immutable, so WPF can share it
      // without tracking changes.
      backgroundColor.ForEachValue(lifetime, (lt, color) =>
      {
        var brush = new System.Windows.Media.SolidColorBrush(color.WpfColor);
        brush.Freeze();
        myExcludedNodesLabel.Background = brush;
      });
      foregroundColor.ForEachValue(lifetime, (lt, color) =>
      {
        var brush = new System.Windows.Media.SolidColorBrush(color.WpfColor);
        brush.Freeze();
        myExcludedNodesLabel.Foreground = brush;
      });
      // Normal and hover link colors share one brush, so hovering does not change the link's
      // color.
      linkColor.ForEachValue(lifetime, (lt, color) =>
      {
        var brush = new System.Windows.Media.SolidColorBrush(color.WpfColor);
        brush.Freeze();
        myExcludedNodesLabel.LinkForeground = brush;
        myExcludedNodesLabel.HoverLinkForeground = brush;
      });
      pressedLinkColor.ForEachValue(lifetime, (lt, color) =>
      {
        var brush = new System.Windows.Media.SolidColorBrush(color.WpfColor);
        brush.Freeze();
        myExcludedNodesLabel.PressedLinkForeground = brush;
      });

      // Initial visibility comes from the current filter; Collapsed removes the banner from layout
      // so the tree takes its space.
      myExcludedNodesLabel.Visibility = presenter.HasManuallyExcludedNodes
                                          ? Visibility.Visible
                                          : Visibility.Collapsed;
      // Recomputed on every structure-change signal, hiding the banner once no nodes remain
      // excluded.
      presenter.HasManuallyExcludedNodesChanged.Advise(myLifetime, () => myExcludedNodesLabel.Visibility = presenter.HasManuallyExcludedNodes
                                                                                                             ? Visibility.Visible
                                                                                                             : Visibility.Collapsed);
    }

    /// <summary>
    /// The banner of the excluded nodes stands above the main control.
    /// </summary>
    public UIElement WrapMainControl(UIElement control)
    {
      // Add order matters: with LastChildFill the tree, added last, fills everything below the
      // docked banner.
      var panel = new DockPanel {LastChildFill = true};
      panel.Children.Add(myExcludedNodesLabel);
      panel.Children.Add(control);
      return panel;
    }

    public int MainControlWrappingPriority
    {
      get { return 300; }
    }


    private readonly Lifetime myLifetime;
    private readonly NotificationLabel myExcludedNodesLabel;
  }
}
