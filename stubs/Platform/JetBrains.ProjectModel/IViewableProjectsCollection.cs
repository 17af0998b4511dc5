// Stand-in for the platform's collection of a solution's projects whose changes can be followed.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel
{
  public interface IViewableProjectsCollection
  {
    IReadonlyCollectionEvents<IProject> Projects { get; }
  }
}
