namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>
  /// How long the local history keeps its items: each period's value is its number of days.
  /// </summary>
  public enum LocalHistoryStorePeriod
  {
    Day = 1,
    Week = 7,
    Month = 30,
    SixMonths = 182,
    Indefinitely = int.MaxValue
  }
}
