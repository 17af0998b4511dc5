/*
 * Sends all four concrete loader error kinds through one abstract VisitError, so a subclass can
 * handle every kind the same way and still override a single Visit method to treat one kind
 * differently.
 */
namespace JetBrains.ProjectModel.MsBuild.Diagnostics
{
  public abstract class MsBuildLoaderErrorVisitorBase : IMsBuildLoaderErrorVisitor
  {
    #region IMsBuildLoaderErrorVisitor

    protected abstract void VisitError(IMsBuildLoaderError error);

    public virtual void VisitMsBuildProjectLoadError(MsBuildProjectLoadError error)
    {
      VisitError(error);
    }

    public virtual void VisitProjectDependencyLoadFailed(ProjectDependencyLoadFailed error)
    {
      VisitError(error);
    }

    public virtual void VisitSolutionFileNotFound(SolutionFileNotFound error)
    {
      VisitError(error);
    }

    public virtual void VisitSolutionFileParseError(SolutionFileParseError error)
    {
      VisitError(error);
    }

    #endregion
  }
}
