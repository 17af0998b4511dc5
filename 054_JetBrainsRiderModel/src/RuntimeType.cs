// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// MicrosoftNet is the zero member and so the default runtime.
  /// </summary>
  public enum RuntimeType
  {
      MicrosoftNet,
      Mono
  }
}
