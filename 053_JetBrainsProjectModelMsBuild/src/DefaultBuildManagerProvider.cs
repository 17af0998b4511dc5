/*
 * Exposes MSBuild's process-wide default BuildManager as a shell component; because the getter is
 * virtual, a subclass can return a different manager.
 */
using JetBrains.Application;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild
{
  [ShellComponent]
  public class DefaultBuildManagerProvider : IBuildManagerProvider
  {
    #region IBuildManagerProvider

    public virtual BuildManager GetBuildManager()
    {
      return BuildManager.DefaultBuildManager;
    }

    #endregion
  }
}
