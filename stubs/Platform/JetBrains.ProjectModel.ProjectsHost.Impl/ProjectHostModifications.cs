// Stand-in for the platform's switch that keeps project files from being edited while the projects host reloads
// them itself; the stand-ins' projects host reloads nothing, so edits are never held back.
namespace JetBrains.ProjectModel.ProjectsHost.Impl
{
  public static class ProjectHostModifications
  {
    public static bool PreventModifications() => false;
  }
}
