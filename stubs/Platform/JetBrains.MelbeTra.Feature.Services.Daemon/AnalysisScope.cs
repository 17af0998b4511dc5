// Stand-in for the product's scope of code analysis: file by file, or the whole solution (Enabled names the same).
namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  public enum AnalysisScope
  {
    FILE,
    SOLUTION,
    Enabled = SOLUTION
  }
}
