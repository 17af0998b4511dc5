// Stand-in for the platform's data context of a project: the context that holds just the project.
using JetBrains.Application.DataContext;

namespace JetBrains.ProjectModel.DataContext
{
  public static class ProjectDataContextEx
  {
    public static IDataContext ToDataContext(this IProject project) => new ProjectDataContext(project);

    private sealed class ProjectDataContext : IDataContext
    {
      public ProjectDataContext(IProject project)
      {
        Project = project;
      }

      public IProject Project { get; }

      /// <summary>The context holds no value by key.</summary>
      public T GetData<T>(DataConstant<T> key) where T : class => null;
    }
  }
}
