// Stand-in for the platform's popup menu: what a caller fills in before it is shown; no window here. A menu of keys asks
// the caller to describe the item of each key; a key clicked or deleted is told to the caller, and a deleted one is
// dropped once the caller approves.
using System.Collections.Generic;
using JetBrains.Application.UI.Controls;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public class JetPopupMenu
  {
    public enum ShowWhen
    {
      /// <summary>Shown with its items, or with the no-items banner when it has none.</summary>
      NoItemsBannerIfNoItems,

      /// <summary>Shown again when the action that showed it is run again.</summary>
      SameActionIsRepeated,

      /// <summary>Shown only when it has items.</summary>
      HasItems
    }

    public IProperty<WindowlessControlAutomation> Caption { get; } = new Property<WindowlessControlAutomation>("JetPopupMenu.Caption");

    /// <summary>The keys of the items, in order.</summary>
    public List<object> ItemKeys { get; } = new List<object>();

    public IProperty<KeyboardAccelerationFlags> KeyboardAcceleration { get; } =
      new Property<KeyboardAccelerationFlags>("JetPopupMenu.KeyboardAcceleration");

    public IList<ToolbarItemInfo> ToolbarButtons { get; } = new List<ToolbarItemInfo>();

    public Signal<DescribeItemEventArgs> DescribeItem { get; } = new Signal<DescribeItemEventArgs>("JetPopupMenu.DescribeItem");

    public Signal<object> ItemClicked { get; } = new Signal<object>("JetPopupMenu.ItemClicked");

    public Signal<ItemDeletedEventArgs> ItemDeleted { get; } = new Signal<ItemDeletedEventArgs>("JetPopupMenu.ItemDeleted");

    public JetBrains.Application.UI.PopupLayout.PopupWindowContextSource PopupWindowContextSource { get; set; }

    /// <summary>The description of the item of each key, as the caller gave it.</summary>
    public IList<IMenuItemDescriptor> DescribeItems()
    {
      var descriptors = new List<IMenuItemDescriptor>();
      foreach (var key in ItemKeys)
      {
        var descriptor = new SimpleMenuItem((JetBrains.UI.RichText.RichText) null);
        DescribeItem.Fire(new DescribeItemEventArgs(key, descriptor));
        descriptors.Add(descriptor);
      }
      return descriptors;
    }

    /// <summary>The item of the key is clicked.</summary>
    public void ClickItem(object key) => ItemClicked.Fire(key);

    /// <summary>The item of the key is to be deleted: it is dropped when the caller approves.</summary>
    public void DeleteItem(object key)
    {
      var args = new ItemDeletedEventArgs(key);
      ItemDeleted.Fire(args);
      if (args.Approved)
        ItemKeys.Remove(key);
    }

    /// <summary>The items set, in order.</summary>
    public System.Collections.Generic.IList<SimpleMenuItem> Items { get; private set; } = new SimpleMenuItem[0];

    public void SetItems(params SimpleMenuItem[] items) => Items = items;

    /// <summary>What the menu shows when it has no items.</summary>
    public WindowlessControlAutomation NoItemsBanner { get; set; }
  }
}
