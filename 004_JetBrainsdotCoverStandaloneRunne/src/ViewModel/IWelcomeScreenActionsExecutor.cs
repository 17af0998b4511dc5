using JetBrains.Annotations;
using JetBrains.dotCover.StandaloneRunner.History.Impl;
using JetBrains.Profiler.Configuration;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.History.ViewModel
{
  /// <summary>
  /// Callers try the action first and call these only after it succeeds.
  /// </summary>
  public interface IWelcomeScreenActionsExecutor
  {
    /// <summary>
    ///   Try it first and call this if the try successful.
    /// </summary>
    void LaunchNewProfile([CanBeNull] ProfileGroup group);

    /// <summary>
    ///   Try it first and call this if the try successful.
    /// </summary>
    void EditAndLaunchProfile([NotNull] ProfileConfiguration configuration);

    /// <summary>
    ///   Try it first and call this if the try successful.
    /// </summary>
    void Profile([NotNull] ProfileConfiguration configuration);

    /// <summary>
    /// Open takes a result file and configuration, and either may be null.
    /// </summary>
    void Open([CanBeNull] FileSystemPath path, [CanBeNull] ProfileConfiguration configuration);
  }
}
