// Stand-in for the product's severities of the issues that code analysis finds, from the least to the most severe.
namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  public enum Severity
  {
    DO_NOT_SHOW,
    INFO,
    HINT,
    SUGGESTION,
    WARNING,
    ERROR
  }
}
