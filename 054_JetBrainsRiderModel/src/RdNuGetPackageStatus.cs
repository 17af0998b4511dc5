// MelbeTra disable RedundantEmptyNamespace
// MelbeTra disable InconsistentNaming
// MelbeTra disable RedundantUsingDirective

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// NotInstalled is the zero member and so the default status.
  /// </summary>
  public enum RdNuGetPackageStatus
  {
      NotInstalled,
      Installed,
      ReadyToUpdate
  }
}
