/*
 * Receives MSBuild loader errors through one LogError call per error.
 */
namespace JetBrains.ProjectModel.MsBuild.Diagnostics
{
    public interface IMsBuildErrorConsumer
    {
        void LogError(IMsBuildLoaderError error);
    }
}
