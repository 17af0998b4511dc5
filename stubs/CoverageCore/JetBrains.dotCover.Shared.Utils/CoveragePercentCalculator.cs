// Stand-in for the coverage tool's percent of covered statements: rounded, yet 0 only when none is covered and 100 only
// when all are.
namespace JetBrains.dotCover.Shared.Utils
{
  public static class CoveragePercentCalculator
  {
    public static int GetCoveragePercent(int totalStatements, int coveredStatements)
    {
      if (totalStatements <= 0 || coveredStatements <= 0)
        return 0;
      if (coveredStatements >= totalStatements)
        return 100;
      var percent = (int) System.Math.Round(coveredStatements * 100.0 / totalStatements);
      return percent < 1 ? 1 : percent > 99 ? 99 : percent;
    }
  }
}
