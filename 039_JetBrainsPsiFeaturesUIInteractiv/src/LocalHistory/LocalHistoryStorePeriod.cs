namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>
  /// How long the local history keeps its items.
  /// </summary>
  public enum LocalHistoryStorePeriod
  {
    Day,
    Week,
    Month,
    SixMonths,
    Indefinitely
  }
}
