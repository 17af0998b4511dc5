/*
 * Contributes the hot-spot tag cloud to the snapshot's main view when the presenter reports
 * hot-spot information. The control is built once, on the first GetMainControlContribution call.
 * That build feeds presenter data into the tags, routes tag clicks to the presenter's locate
 * command and copies the last-clicked index back into the presenter. A right click is intercepted
 * and replaced by an action-bar popup menu shown under a read lock, while the control's
 * ContextMenuIsOpened flag tracks the menu's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
using JetBrains.Lifetimes;
using JetBrains.UI.ActionSystem.ActionBar;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Views
{
  [SnapshotPresentationComponent]
  public partial class HotSpotsFeatureView : IMainControlContributingFeatureView
  {
    [NotNull]
    private readonly Lifetime myLifetime;
    [NotNull]
    private readonly IHotSpotsFeaturePresenter myPresenter;
    [NotNull]
    private readonly IShellLocks myShellLocks;
    [NotNull]
    private readonly IActionBarManager myActionBarManager;
    [NotNull]
    private readonly IActionManager myActionManager;
    [NotNull]
    private readonly IColorThemeManager myColorThemeManager;

    /// <summary>
    /// Built lazily, then reused by every later contribution request.
    /// </summary>
    [CanBeNull]
    private UIElement myHotSpotsView;

    public HotSpotsFeatureView(
      Lifetime lifetime,
      [NotNull] IHotSpotsFeaturePresenter presenter,
      [NotNull] IShellLocks shellLocks,
      [NotNull] IActionBarManager actionBarManager,
      [NotNull] IActionManager actionManager,
      [NotNull] IColorThemeManager colorThemeManager
      )
    {
      myLifetime = lifetime;
      if (presenter == null)
      {
        throw new ArgumentNullException("presenter");
      }

      myPresenter = presenter;

      // Without hot-spot info the constructor stops here, so the remaining dependencies are
      // neither checked nor stored, and Enabled reports false.
      if (!myPresenter.HotSpotsInfoAvailable)
      {
        return;
      }

      if (shellLocks == null)
      {
        throw new ArgumentNullException("shellLocks");
      }

      myShellLocks = shellLocks;

      if (actionBarManager == null)
      {
        throw new ArgumentNullException("actionBarManager");
      }

      myActionBarManager = actionBarManager;

      if (actionManager == null)
      {
        throw new ArgumentNullException("actionManager");
      }

      myActionManager = actionManager;

      if (colorThemeManager == null)
      {
        throw new ArgumentNullException("colorThemeManager");
      }

      myColorThemeManager = colorThemeManager;
    }

    private void OnHotSpotsContextMenuOpening(object sender, ContextMenuEventArgs args)
    {
      var hotSpotsControl = sender as HotSpotsControl;
      if (hotSpotsControl == null)
      {
        return;
      }

      // Marking the event handled stops WPF from opening the control's own ContextMenu, so the
      // action-bar menu takes its place.
      args.Handled = true;

      // Runs at once if a read lock can be taken and is queued otherwise; the menu is built under
      // that lock.
      myShellLocks.ExecuteOrQueueReadLock("HotSpotsFeatureView.OnContextMenuOpening", delegate
      {
        // A child of the view's lifetime, so the menu's lifetime also ends when the view's does.
        var visibilityChanger = Lifetime.Define(myLifetime);
        Lifetime lifetime = visibilityChanger.Lifetime;
        // The bracket sets the flag at once and clears it when the lifetime terminates, so
        // ContextMenuIsOpened is true exactly while the menu's lifetime lives.
        lifetime.AddBracket(delegate { hotSpotsControl.ContextMenuIsOpened = true; },
          delegate { hotSpotsControl.ContextMenuIsOpened = false; }
          );

        myActionBarManager.ShowPopupMenuInAvalonElement(visibilityChanger, myShellLocks,
          hotSpotsControl, myPresenter.ContextMenuActionGroupId, Mouse.GetPosition(hotSpotsControl));
      });
    }

    /// <summary>
    /// The hot spots' control: their tag cloud, whose tags follow the presenter's hot spots; a click locates the clicked
    /// hot spot's riskiest method in the code, a right click opens the hot spots' context menu.
    /// </summary>
    private UIElement CreateHotSpotsView()
    {
      // Bounds passed to every tag: 11 for the minimum-risk end and 28 for the maximum-risk end.
      var hotSpotsControl = new HotSpotsControl {MinimumRiskTagsFontSize = 11, MaximumRiskTagsFontSize = 28};
      // The theme is picked once from the current dark-theme value, and nothing here reapplies it
      // if that value later changes.
      hotSpotsControl.ApplyColorTheme(myColorThemeManager.IsDarkTheme(myLifetime).Value ? HotSpotsControlColorTheme.Dark : HotSpotsControlColorTheme.Light);
      // The converter reads sizes and colors from the control on each call. Each tag also gets the
      // presenter's normal and critical risk metrics and the details for the hot spot's type.
      var tagCloud = new TagCloudControl.TagCloudControl
      {
        ItemsSource = new HotSpotTagsCollection(myPresenter.HotSpots, hotSpot => new HotSpotTag(hotSpot, myPresenter.HotSpotDetailsGetter(hotSpot.TypeNodeId),
          myPresenter.NormalRiskMetric, myPresenter.CriticalRiskMetric, hotSpotsControl.MinimumRiskTagsFontSize, hotSpotsControl.MaximumRiskTagsFontSize,
          hotSpotsControl.MinimumRiskTagsColor, hotSpotsControl.MaximumRiskTagsColor)),
        HighlightColor = hotSpotsControl.HighlightColor,
        TagClickCommand = myPresenter.LocateHotSpotInCode,
        ShowTooltips = true
      };
      // LastClickedTagIndex is a dependency property, so its changes are watched through a
      // descriptor and copied into the presenter's LastClickedHotSpotIndex.
      var lastClicked = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(TagCloudControl.TagCloudControl.LastClickedTagIndexProperty, typeof(TagCloudControl.TagCloudControl));
      lastClicked.AddValueChanged(tagCloud, (sender, args) => myPresenter.LastClickedHotSpotIndex = tagCloud.LastClickedTagIndex);
      hotSpotsControl.Content = tagCloud;
      hotSpotsControl.ContextMenuOpening += OnHotSpotsContextMenuOpening;
      // Lets the presenter open popups anchored at the mouse point inside this control.
      myPresenter.WindowContext = hotSpotsControl.GetWindowContextSource(myActionManager);
      return hotSpotsControl;
    }

    #region MainControlContributingFeatureView

    public SnapshotViewMode ViewMode
    {
      get { return HotSpotsViewMode.Value; }
    }

    public bool Enabled
    {
      get { return myPresenter.HotSpotsInfoAvailable; }
    }

    public int MainControlContributingPriority
    {
      get { return 10; }
    }

    public UIElement GetMainControlContribution()
    {
      if (myHotSpotsView == null)
      {
        myHotSpotsView = CreateHotSpotsView();
      }

      // Visibility is recomputed on each request, while the cached control itself is kept.
      if (myPresenter.HotSpotsInfoAvailable)
        myHotSpotsView.Visibility = Visibility.Visible;
      else
        myHotSpotsView.Visibility = Visibility.Collapsed;

      return myHotSpotsView;
    }

    public IEnumerable<IDataRule> GetMainControlContributionDataRules()
    {
      return myPresenter.GetDataRules();
    }

    #endregion
  }
}
