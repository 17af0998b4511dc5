// Stand-in for the platform's request of a popup menu to delete the item of a key: the menu drops it once approved.
namespace JetBrains.Application.UI.Controls.JetPopupMenu
{
  public class ItemDeletedEventArgs
  {
    public ItemDeletedEventArgs(object key)
    {
      Key = key;
    }

    public object Key { get; }

    public bool Approved { get; set; }
  }
}
