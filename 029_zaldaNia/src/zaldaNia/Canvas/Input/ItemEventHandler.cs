using System;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// A delegate for events concerning an item.
  /// </summary>
  public delegate void ItemEventHandler( object sender, ItemArgs args );
}
