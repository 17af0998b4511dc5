namespace JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface
{
  /// <summary>
  /// Which assemblies a coverage run covers before the user's own filters apply.
  /// </summary>
  public enum PredefinedFiltersType
  {
    AllAssemblies,
    AllExceptSystemLib,
    ProjectAssemblies
  }
}
