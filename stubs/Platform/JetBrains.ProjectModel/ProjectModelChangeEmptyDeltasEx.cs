// Stand-in for the platform's empty list of the changes inside a change of the project model.
namespace JetBrains.ProjectModel
{
  public static class ProjectModelChangeEmptyDeltasEx
  {
    extension(ProjectModelChange)
    {
      public static ProjectModelChange[] EMPTY_DELTAS => new ProjectModelChange[0];
    }
  }
}
