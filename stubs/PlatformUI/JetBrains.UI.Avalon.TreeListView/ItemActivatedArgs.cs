// Stand-in for the platform's arguments of an item of a WPF tree list view activated: the item's object, the modifier
// keys held, and whether who handled it says so.
using System.Windows.Input;

namespace JetBrains.UI.Avalon.TreeListView
{
  public class ItemActivatedArgs : System.EventArgs
  {
    public ItemActivatedArgs(object sourceObject, ModifierKeys modifierKeys)
    {
      SourceObject = sourceObject;
      ModifierKeys = modifierKeys;
    }

    public object SourceObject { get; }

    public ModifierKeys ModifierKeys { get; }

    public bool Handled { get; set; }
  }
}
