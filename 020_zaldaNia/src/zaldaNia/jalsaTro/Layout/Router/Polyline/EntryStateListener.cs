namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Hears of the entrances of the path search as they change state: 1 when an entrance is queued, 0
  /// when it is taken out as the minimum and 2 when its priority is lowered.
  /// </summary>
  internal interface EntryStateListener
  {
    void OnEntryStateChanged( SearchEntrance entrance, EdgeRoutingContext context, sbyte state );
  }
}
