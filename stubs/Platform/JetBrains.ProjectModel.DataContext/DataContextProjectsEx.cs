// Stand-in for the platform's projects of a data context: the solution it is about.
using JetBrains.Application.DataContext;

namespace JetBrains.ProjectModel.DataContext
{
  public static class DataContextProjectsEx
  {
    public static DataContextProjects Projects(this IDataContext context) => new DataContextProjects(context);
  }
}
