namespace JetBrains.dotCover.ConsoleTools.Product
{
  /// <summary>
  /// The zone of the components that read the console tools package, which this part's zone
  /// marker names.
  /// </summary>
  public interface IDotCoverConsoleToolsPackageAccessZone
  {
  }
}
