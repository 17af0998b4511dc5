// Stand-in for the go-to engine's found item that makes its own menu item.
using System;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders
{
  public class SelfPresentableGotoItem : PresentableGotoItem
  {
    private readonly Func<object, JetPopupMenuItem> myPresent;

    /// <summary>The key and the matched text are the item's own; the function makes its menu item.</summary>
    public SelfPresentableGotoItem(object key, object matchingInfo, Func<object, JetPopupMenuItem> present, bool isObsolete)
    {
      Key = key;
      myPresent = present;
      IsObsolete = isObsolete;
    }

    public object Key { get; }

    public bool IsObsolete { get; }

    public override JetPopupMenuItem Present() => myPresent(Key);
  }
}
