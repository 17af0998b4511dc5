// Stand-in for the platform's collection of a solution's projects whose changes can be followed: the projects of the
// solution's project model, as the updater adds them.
using JetBrains.DataFlow;
using JetBrains.ProjectModel.Impl;

namespace JetBrains.ProjectModel
{
  [SolutionInstanceComponent]
  public class ViewableProjectsCollection : IViewableProjectsCollection
  {
    public ViewableProjectsCollection(ISolution solution)
    {
      Projects = (IReadonlyCollectionEvents<IProject>) ((SolutionElement) solution).Projects;
    }

    public IReadonlyCollectionEvents<IProject> Projects { get; }
  }
}
