// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// NoSpecified is the zero member and stands for an unset toolset runtime.
  /// </summary>
  public enum ToolsetRuntime
  {
      NoSpecified,
      NetFramework,
      Mono
  }
}
