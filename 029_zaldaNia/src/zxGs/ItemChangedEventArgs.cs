/*
 * Carries the new and the previous model item of a change; either of them can be null.
 */
using System;

#nullable enable

namespace zxGs {
  
  public class ItemChangedEventArgs : EventArgs {

    public ItemChangedEventArgs([CanBeNull] IModelItem? item, [CanBeNull] IModelItem? oldItem) {
      Item = item;
      OldItem = oldItem;
    }

    [CanBeNull]
    public IModelItem? Item { get; private set; }

    [CanBeNull]
    public IModelItem? OldItem { get; private set; }
  }
}
