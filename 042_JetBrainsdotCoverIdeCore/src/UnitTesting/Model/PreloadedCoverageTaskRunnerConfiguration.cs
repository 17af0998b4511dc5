namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model
{
  /// <summary>
  /// The configuration of a preloaded coverage task runner, made and adjusted by an
  /// IPreloadedRunnerConfigurator.
  /// </summary>
  public class PreloadedCoverageTaskRunnerConfiguration
  {
  }
}
