/*
 * The kind of a solution entry: a failed or unloaded project, a project, or a solution folder.
 */
namespace JetBrains.ProjectModel.MsBuild
{
    public enum MsBuildProjectKind
    {
        ProjectLoadFailed,
        ProjectUnloaded,
        Project,
        SolutionFolder
    }
}
