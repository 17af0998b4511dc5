/*
 * A ListView whose rows are RdListViewModelElement items with an Included flag. A double click on
 * a row, or Space on the selection, toggles inclusion for those items. It also reports render-size
 * height changes as Height property changes. Selected MemberInfoViewElement items get
 * ShowDependencies switched on and deselected ones get it switched off.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.MelbeTra.Refactorings.Common.ViewModels;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.Util;
using Key = System.Windows.Input.Key;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class ExtractClassContainer : ListView
  {
    public ExtractClassContainer()
    {
      MouseDoubleClick += HandleMouseDoubleClick;
      PreviewKeyDown += HandlePreviewKeyDown;
    }
    
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
      base.OnRenderSizeChanged(sizeInfo);
      // Passes the previous and new rendered heights through the Height property-change path, so
      // handling of Height changes also sees layout-driven resizes.
      OnPropertyChanged(new DependencyPropertyChangedEventArgs(HeightProperty,
        sizeInfo.PreviousSize.Height, sizeInfo.NewSize.Height));
    }

    private void HandleMouseDoubleClick(object sender, RoutedEventArgs e)
    {
      DependencyObject ob = (DependencyObject) e.OriginalSource;

      // if we hit a MenuItem, Button or the scroll bar directly, don't interpret this as an item double click
      while (ob != null && !(ob is MenuItem || ob is Button || ob == this))
      {
        // if we have a ListViewItem, we've hit an item
        if (ob is ListViewItem lvitem)
        {
          // Only the double-clicked row is toggled, whatever else is selected.
          ChangeIncludedForSelected(new[] {(lvitem.DataContext as RdListViewModelElement)}.AsIList());
          return;
        }
        
        // no item found, go to next visual parent
        ob = VisualTreeHelper.GetParent(ob);
      }
    }
    
    private void HandlePreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Repeats are skipped, so holding Space toggles once rather than on every auto-repeat.
      if(!e.IsRepeat && e.Key == Key.Space)
      {
        var selection = SelectedItems.OfType<RdListViewModelElement>().AsIList();
        ChangeIncludedForSelected(selection);
      }
    }
    
    private void ChangeIncludedForSelected(IList<RdListViewModelElement> selectedItems)
    {
      if (selectedItems.Count == 0)
        return;

      // This is true when the items share one state (all included or all excluded) and false when
      // they are mixed. An all-included set then becomes all excluded, while an all-excluded or
      // mixed set becomes all included; for example, states {true, false} give false here, so both
      // items end up true.
      var allIncluded = selectedItems.Any(item => item.Included.Value) ^
                        selectedItems.Any(item => !item.Included.Value);
      foreach (var element in selectedItems)
        element.Included.Value = !(allIncluded && element.Included.Value);
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
      base.OnSelectionChanged(e);
      foreach (var item in e.RemovedItems)
      {
        if (item is MemberInfoViewElement infoViewElement && infoViewElement.ShowDependencies != null)
          infoViewElement.ShowDependencies.Value = false;
      }
      foreach (var item in e.AddedItems)
      {
        if (item is MemberInfoViewElement infoViewElement && infoViewElement.ShowDependencies != null)
          infoViewElement.ShowDependencies.Value = true;
      }
    }
  }
}
