// Stand-in for the platform's open solution, an element of the project model that reports the changes of its project model.
using JetBrains.Application.changes;

namespace JetBrains.ProjectModel
{
  public interface ISolution : IChangeProvider, IProjectModelElement
  {
  }
}
