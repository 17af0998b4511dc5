// Stand-in for the platform's helper that reports a change of the project model.
namespace JetBrains.ProjectModel
{
  public static class ProjectModelChangeUtil
  {
    public static void OnChange(ProjectModelBatchChangeManager manager, ProjectModelChange change) => manager.OnChange(change);
  }
}
