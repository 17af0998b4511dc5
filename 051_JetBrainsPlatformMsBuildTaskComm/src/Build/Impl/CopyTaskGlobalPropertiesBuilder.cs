extern alias MsBuildRunner;

using MsBuildRunner::JetBrains.MsBuildRunner.Runner.SolutionBuilder;
using JetBrains.Platform.MsBuildModel;
using Microsoft.Build.Execution;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build.Impl
{
  /// <summary>
  /// The project's settings for every Copy task, read as the build runner reads them.
  /// </summary>
  static class CopyTaskGlobalPropertiesBuilder
  {
    internal static RdCopyTaskGlobalProperties GetCopyTaskGlobalProperties(ProjectInstance projectInstance)
    {
      var properties = new BuilderProjectInstanceProcessor().GetCopyTaskGlobalProperties(projectInstance);
      return new RdCopyTaskGlobalProperties(properties.SkipUnchangedFiles, properties.OverwriteReadOnlyFiles, properties.Retries,
        properties.RetryDelayMilliseconds, properties.UseHardlinksIfPossible);
    }
  }
}
