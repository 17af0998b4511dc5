// Stand-in for the product's choice of how many cores the solution-wide analysis uses.
namespace JetBrains.MelbeTra.Daemon
{
  public enum SolutionAnalysisResourcesUtilization
  {
    OneCore,
    MoreThanOneCore,
    AllCores,
    /// <summary>The largest share that the analysis takes.</summary>
    High = AllCores
  }
}
