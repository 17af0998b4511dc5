/*
 * Supplies the MSBuild BuildManager that callers run builds with.
 */
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild
{
    public interface IBuildManagerProvider
    {
        BuildManager GetBuildManager();
    }
}
