// Stand-in for the completion engine's list of a lookup's items (a WinForms control the host draws): the items of its
// provider, the range of them fetched to show, its selection (drawn as a focus while preselected) and its painter.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using JetBrains.Application.UI.Controls.VirtualListView;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.LookupItems;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Lookup;
using JetBrains.Util.Interop;

namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public class LookupListViewControl : Control
  {
    private int mySelectedItemIndex = -1;
    private Func<int> myItemsCount = () => 0;
    private Func<int> myMaximumItems = () => 0;
    private Func<int, ILookupItem> myGetItem = _ => null;
    private Func<ILookupItem, int> myGetIndex = _ => -1;
    private Action<int, int> myFetch = (start, end) => { };

    public event EventHandler Scrolled;
    public event EventHandler SelectedItemIndexChanged;

    public int SelectedItemIndex
    {
      get => mySelectedItemIndex;
      set
      {
        if (mySelectedItemIndex == value)
          return;
        mySelectedItemIndex = value;
        SelectedItemIndexChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public int ItemsCount => myItemsCount();
    public bool HasItems => ItemsCount > 0;
    public int MaximumItemsToDisplay => myMaximumItems();

    /// <summary>The items fetched to show.</summary>
    public IList<object> VisibleItems { get; private set; } = new List<object>();

    public bool DrawSelectionAsFocus { get; set; }
    public bool IsScrollingInProcess { get; private set; }
    public bool ShowProgress { get; set; }
    public int ItemHeightPhysicalPixels { get; set; } = 16;
    public TextRenderingHint RenderingHint { get; set; }
    public System.Windows.Size ScrollBarDim { get; } = new System.Windows.Size(SystemInformation.VerticalScrollBarWidth, 0);
    public LookupItemPainter ItemPainter { get; set; }
    public LookupWindowOptions LookupOptions { get; set; }

    /// <summary>Takes the provider's items; the first one is selected (none when there are none).</summary>
    public void SetupNewItemProviderAndResetSelection<TItem>(IVirtualListBoxItemProvider<TItem, ILookupItem> provider)
    {
      myItemsCount = () => provider.ItemsCount;
      myMaximumItems = () => provider.MaximumItemsToDisplay;
      myGetItem = provider.GetItem;
      myGetIndex = provider.GetItemIndex;
      myFetch = (start, end) => provider.GetItemsRangeAsync(start, end, items =>
      {
        VisibleItems = new List<object>();
        foreach (var item in items)
          VisibleItems.Add(item);
      });
      SelectedItemIndex = provider.ItemsCount > 0 ? 0 : -1;
    }

    /// <summary>Fetches the items of the range to show.</summary>
    public void UpdateItemsRange(int start, int end, AutoSizeMode mode, bool doNotScrollIfPossible) =>
      myFetch(Math.Max(0, start), Math.Min(ItemsCount, end));

    /// <summary>Fetches the page of items that holds the selected one.</summary>
    public void UpdateItemsRangeToSeeSelectedItem(AutoSizeMode mode, LookupSelection previousSelection, LookupSelection currentSelection,
      bool doNotScrollIfPossible, int oldSelectedIndex)
    {
      var page = Math.Max(1, MaximumItemsToDisplay);
      var start = Math.Max(0, SelectedItemIndex) / page * page;
      UpdateItemsRange(start, start + page, mode, doNotScrollIfPossible);
    }

    /// <summary>Selects the selection's item (when the list has it), as a focus while it is preselected.</summary>
    public void SetSelection(LookupSelection selection, bool isPreservingSelection)
    {
      var index = selection?.Item == null ? -1 : myGetIndex(selection.Item);
      if (index >= 0 || !isPreservingSelection)
        SelectedItemIndex = index;
      DrawSelectionAsFocus = selection?.Kind == LookupSelectionKind.Preselected;
    }

    public ILookupItem GetSelectedLookupItem() => SelectedItemIndex >= 0 && SelectedItemIndex < ItemsCount ? myGetItem(SelectedItemIndex) : null;

    /// <summary>The row of the item, at the list's item height.</summary>
    public Rectangle GetItemRectangle(int index, DpiResolution dpi) =>
      new Rectangle(0, index * ItemHeightPhysicalPixels, Width, ItemHeightPhysicalPixels);

    protected void OnScrolled() => Scrolled?.Invoke(this, EventArgs.Empty);
  }
}
