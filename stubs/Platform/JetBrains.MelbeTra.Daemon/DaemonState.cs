// Stand-in for the product's states of code analysis in a document.
namespace JetBrains.MelbeTra.Daemon
{
  public enum DaemonState
  {
    ok,
    hasErrors,
    hasWarnings,
    analyzing,
    errorAnalysisDisabled,
    disabled,
    suspended
  }
}
