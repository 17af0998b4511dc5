// Stand-in for the platform's open solution, which reports the changes of its project model.
using JetBrains.Application.changes;

namespace JetBrains.ProjectModel
{
  public interface ISolution : IChangeProvider
  {
  }
}
