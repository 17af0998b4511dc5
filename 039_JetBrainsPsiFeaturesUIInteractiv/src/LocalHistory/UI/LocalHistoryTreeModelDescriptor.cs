/*
 * Drives the local history tree browser. It groups the filtered history into a tree of date
 * groups, keeps that tree in step with history changes, opens items through the configured default
 * action and adds two combo boxes to the action bar. Any history or filter change stores the new
 * item list and requests a full update; Update then swaps that list into the tree model before the
 * base update runs. Each action bar box mirrors one property both ways, writing the user's choice
 * to the property and reselecting itself when the property changes elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.IDE;
using JetBrains.IDE.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.UI.PreviewControls.EventsBased;
using TreeModelBrowserDescriptorPsi = JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser.TreeModelBrowserDescriptorPsi;


namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public class LocalHistoryTreeModelDescriptor : TreeModelBrowserDescriptorPsi, ITreeViewControllerWithPreview
  {
    private readonly IFilteredHistory myFilteredHistory;
    private readonly TreeGroupModel<ILocalHistoryItem> myTreeModel;
    private readonly StructuredPresenter<TreeModelNode, IPresentableItem> myPresenter;
    private readonly ILocalHistoryDisplay myHistoryDisplay;
    private readonly ILocalHistoryManager myLocalHistoryManager;
    /// <summary>
    /// Item list delivered by the latest change notification; the next full update reads it and
    /// then clears it.
    /// </summary>
    private IList<ILocalHistoryItem> myItemsReadyForUpdate;

    public LocalHistoryTreeModelDescriptor(Lifetime lifetime, ISolution solution, IUIApplication uiApplication,
      ITooltipManager tooltipManager, IWindowsHookManager windowsHookManager,
      IActionManager actionManager, IFilteredHistory filteredHistory, ILocalHistoryManager historyManager, LocalHistoryGroupings groupings, ILocalHistoryDisplay display)
      : base(solution, uiApplication, actionManager)
    {
      myHistoryDisplay = display;
      myLocalHistoryManager = historyManager;
      myFilteredHistory = filteredHistory;

      // Only the first grouping is used; First throws when no grouping is registered.
      var grouping = groupings.Groupings.First();
      myTreeModel = new TreeGroupModel<ILocalHistoryItem>
      {
        GroupProviders = grouping.GroupProviders,
        Items = filteredHistory.FilteredHistory,
        Comparer = DelegatingComparer<TreeModelNode, object>.Create(source => source.DataValue,
          new TimeStampEqualityComparer())
      };

      myPresenter = new LocalHistoryTreePresenter();

      filteredHistory.FilteredHistoryChanged.Advise(lifetime, HandleFilteredHistoryChanged);
      // A plain history change carries no list, so the current filtered history is copied into
      // one.
      historyManager.HistoryChanged.Advise(lifetime, () => { HandleFilteredHistoryChanged(filteredHistory.FilteredHistory.ToList()); });
    }

    private void HandleFilteredHistoryChanged(IList<ILocalHistoryItem> history)
    {
      myItemsReadyForUpdate = history;
      RequestUpdate(UpdateKind.FullUpdate);
    }

    public override void Update(UpdateKind updateKind)
    {
      if (updateKind == UpdateKind.FullUpdate)
      {
        // With no pending list, for example on a full update that no change triggered, the tree
        // re-reads the filtered history.
        myTreeModel.Items = myItemsReadyForUpdate ?? myFilteredHistory.FilteredHistory;
        myItemsReadyForUpdate = null;
      }
      base.Update(updateKind);
    }

    public override bool QuickSearchSupported
    {
      get { return true; }
    }

    public PreviewSupport PreviewSupport
    {
      get { return PreviewSupport.EditorOnLeftGripEditorOnRight; }
    }

    public override string ActionBarID
    {
      get { return "LocalHistory.ActionBar"; }
    }

    public override string ContextMenuID
    {
      get { return "LocalHistory.ContextMenu"; }
    }

    public override TreeModel Model
    {
      get { return myTreeModel; }
    }

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter
    {
      get { return myPresenter; }
    }

    /// <summary>
    /// Only the date group for the current local date opens initially; item nodes and older groups
    /// stay collapsed.
    /// </summary>
    public override bool ExpandNodeInitially(TreeModelNode modelNode)
    {
      var group = modelNode.DataValue as LocalHistoryByDateGroup;

      if (group == null)
        return false;

      return group.Date.Equals(DateTime.Now.Date);
    }

    public IPreviewControl PreviewCreateControl(Lifetime lifetime)
    {
      return null;
    }

    public void PreviewUpdate(IPreviewControl previewControl, TreeModelNode modelNode)
    {
    }

    /// <summary>
    /// Only item nodes navigate, and group nodes return false. For an item, every available action
    /// whose Name equals the DefaultAction setting runs, and true is returned even when no action
    /// matches.
    /// </summary>
    public override bool Navigate(TreeModelNode node, PopupWindowContextSource windowContext, bool transferFocus,
      TabOptions options = TabOptions.SelectNewOrExisting)
    {
      var item = node.DataValue as ILocalHistoryItem;
      if (item == null)
        return false;

      var defaultAction =
        myLocalHistoryManager.SettingsStore.GetValue((LocalHistorySettingsKey s) => s.DefaultAction);
      var actionsManager = mySolution.GetComponent<ILocalHistoryActionManager>();
      var actions =
        actionsManager.GetAvailableActions<ILocalHistoryAction>(item).Where(a => a.Name == defaultAction);
      foreach (var localHistoryAction in actions)
        localHistoryAction.Execute(item, myLocalHistoryManager);
      return true;
    }

    /// <summary>
    /// Adds a "Show changes to:" box for the filter context and a "Retain history for:" box for the
    /// store period, each injected at position 0 with a label that opens its drop-down.
    /// </summary>
    public override bool CustomizeActionBar(IActionBar actionBar)
    {
      var filterComboBox = new ActionComboBox();
      actionBar.InjectCustom(0, filterComboBox);
      filterComboBox.Items.Add(new FilterItem("Everything", FilterContext.None));
      filterComboBox.Items.Add(new FilterItem("Current member", FilterContext.CurrentMember));
      filterComboBox.Items.Add(new FilterItem("Current type", FilterContext.CurrentType));
      filterComboBox.Items.Add(new FilterItem("Current file", FilterContext.CurrentFile));
      filterComboBox.Items.Add(new FilterItem("Current project", FilterContext.CurrentProject));

      // Set to the current filter context
      SetCurrentFilter(filterComboBox);

      // When the user changes the selected filter context, set this as the new global context
      filterComboBox.SelectionChanged += (sender, args) =>
      {
        // Selection changes that arrive after the lifetime has ended are ignored.
        if (myLifetime.IsTerminated) return;

        // Writing the property fires its Change, which calls SetCurrentFilter and reselects the
        // item that is already selected.
        myFilteredHistory.FilterContextProperty.Value =
          ((FilterItem) filterComboBox.SelectedItem).Context;
      };

      // When the global setting for filter context changes, update the combo box selection
      myFilteredHistory.FilterContextProperty.Change.Advise(myLifetime, () => SetCurrentFilter(filterComboBox));

      actionBar.InjectLabel(0, "Show changes to:", myLifetime, () => filterComboBox.IsDropDownOpen = true);

      var retainHistoryBox = new ActionComboBox();
      actionBar.InjectCustom(0, retainHistoryBox);
      retainHistoryBox.Items.Add(new StorePeriodItem("1 Day", LocalHistoryStorePeriod.Day));
      retainHistoryBox.Items.Add(new StorePeriodItem("7 Days", LocalHistoryStorePeriod.Week));
      retainHistoryBox.Items.Add(new StorePeriodItem("30 Days", LocalHistoryStorePeriod.Month));
      retainHistoryBox.Items.Add(new StorePeriodItem("6 Months", LocalHistoryStorePeriod.SixMonths));

      SetCurrentStorePeriod(retainHistoryBox);
      retainHistoryBox.SelectionChanged += (sender, args) =>
      {
        if (myLifetime.IsTerminated) return;

        var item = (StorePeriodItem) retainHistoryBox.SelectedItem;
        var newPeriod = item.StorePeriod;
        var currentStorePeriod = myLocalHistoryManager.StorePeriod.Value;

        // Reducing the store period will delete items at the minimum
        if (newPeriod < currentStorePeriod)
        {
          // Only a shorter period asks for confirmation; keeping or lengthening the period is
          // stored directly.
          var result = System.Windows.MessageBox.Show("Reducing history retain period will permanently delete older history. Are you sure you'd like to continue?", "Local History Retain Period", MessageBoxButton.YesNo);
          if (result == MessageBoxResult.No)
          {
            // Declining puts the box back on the stored period; the selection change this causes
            // sees an equal period and stores it unchanged.
            SetCurrentStorePeriod(retainHistoryBox);
            return;
          }
        }

        myLocalHistoryManager.StorePeriod.Value = newPeriod;
      };

      myLocalHistoryManager.StorePeriod.Change.Advise(myLifetime, () => SetCurrentStorePeriod(retainHistoryBox));

      actionBar.InjectLabel(0, "Retain history for:", myLifetime, () => retainHistoryBox.IsDropDownOpen = true);

      return true;
    }

    /// <summary>
    /// Selects the item whose context equals the current property value; if none matches, the
    /// current selection is left as it is.
    /// </summary>
    private void SetCurrentFilter(ActionComboBox filterBox)
    {
      foreach (var item in filterBox.Items.OfType<FilterItem>())
      {
        if (item.Context == myFilteredHistory.FilterContextProperty.Value)
        {
          filterBox.SelectedItem = item;
          return;
        }
      }
    }

    /// <summary>
    /// Does the same lookup for the store period, leaving the selection alone when no item matches.
    /// </summary>
    private void SetCurrentStorePeriod(ActionComboBox filterBox)
    {
      foreach (var item in filterBox.Items.OfType<StorePeriodItem>())
      {
        if (item.StorePeriod == myLocalHistoryManager.StorePeriod.Value)
        {
          filterBox.SelectedItem = item;
          return;
        }
      }
    }

    /// <summary>
    /// Sorts in descending order, because comparing y to x puts later dates and later timestamps
    /// first. A group compared with a non-group fails the assertion, and two values that are not
    /// both items compare as equal.
    /// </summary>
    private class TimeStampEqualityComparer : IComparer<object>
    {
      public int Compare(object x, object y)
      {
        {
          var xGroup = x as LocalHistoryByDateGroup;
          if (xGroup != null)
          {
            var yGroup = y as LocalHistoryByDateGroup;
            if (yGroup == null)
              Assertion.Fail("Other node is not a group");

            return yGroup.Date.CompareTo(xGroup.Date);
          }

          var xItem = x as ILocalHistoryItem;
          var yItem = y as ILocalHistoryItem;
          if (xItem == null || yItem == null)
            return 0;

          return yItem.TimeStamp.CompareTo(xItem.TimeStamp);
        }
      }
    }

    /// <summary>
    /// Combo box entry that pairs a label with a store period; ToString supplies the text the box
    /// shows.
    /// </summary>
    private class StorePeriodItem : AAutomation
    {
      public StorePeriodItem(string text, LocalHistoryStorePeriod storePeriod)
      {
        Text = text;
        StorePeriod = storePeriod;
      }

      public string Text { get; private set; }
      public LocalHistoryStorePeriod StorePeriod { get; private set; }

      public override string ToString()
      {
        return Text;
      }
    }

    /// <summary>
    /// Combo box entry that pairs a label with a filter context; ToString supplies the text the box
    /// shows.
    /// </summary>
    private class FilterItem : AAutomation
    {
      public FilterItem(string text, FilterContext context)
      {
        Text = text;
        Context = context;
      }

      public string Text { get; private set; }
      public FilterContext Context { get; private set; }

      public override string ToString()
      {
        return Text;
      }
    }
  }
}
