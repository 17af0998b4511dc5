namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The ids of the snap lines' resource keys: each key of <see cref="SnapLine"/> is the snap line's
  /// type with one of these ids, named as the key's member is.
  /// </summary>
  internal static class SnapLineResourceKeys
  {
    internal const string FixedLine = "FixedLine";
    internal const string Line = "Line";
    internal const string BlankLine = "BlankLine";
    internal const string ExtendedLine = "ExtendedLine";
    internal const string EqualDistance = "EqualDistance";
    internal const string CenterBetweenBounds = "CenterBetweenBounds";
    internal const string CenterBetweenCenters = "CenterBetweenCenters";
    internal const string EqualDistanceBetweenBounds = "EqualDistanceBetweenBounds";
    internal const string EqualDistanceBetweenCenters = "EqualDistanceBetweenCenters";
    internal const string EqualWidth = "EqualWidth";
    internal const string EqualHeight = "EqualHeight";
  }
}
