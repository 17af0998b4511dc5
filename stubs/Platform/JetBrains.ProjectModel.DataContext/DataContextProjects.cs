// Stand-in for the platform's projects of a data context: the solution it is about.
using JetBrains.Application.DataContext;

namespace JetBrains.ProjectModel.DataContext
{
  public class DataContextProjects
  {
    private readonly IDataContext myContext;

    public DataContextProjects(IDataContext context)
    {
      myContext = context;
    }

    public ISolution Solution => myContext.GetData(ProjectModelDataConstants.SOLUTION);
  }
}
