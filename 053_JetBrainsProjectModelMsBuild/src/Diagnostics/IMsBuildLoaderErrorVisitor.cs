/*
 * A visitor with one method for each of the four loader error kinds, so callers can handle each
 * kind without type checks.
 */
namespace JetBrains.ProjectModel.MsBuild.Diagnostics
{
    public interface IMsBuildLoaderErrorVisitor
    {
        void VisitMsBuildProjectLoadError(MsBuildProjectLoadError error);
        void VisitProjectDependencyLoadFailed(ProjectDependencyLoadFailed error);
        void VisitSolutionFileNotFound(SolutionFileNotFound error);
        void VisitSolutionFileParseError(SolutionFileParseError error);
    }
}
