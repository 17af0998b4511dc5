/*
 * One shared view mode named HotSpots, returned by the hot spots view mode action.
 */
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters.Interface
{
  internal static class HotSpotsViewMode
  {
    public static readonly SnapshotViewMode Value = new SnapshotViewMode("HotSpots");
  }
}
