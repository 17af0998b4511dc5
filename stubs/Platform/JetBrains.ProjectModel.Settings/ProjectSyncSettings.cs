// Stand-in for the platform's settings of the synchronization of projects with the disk.

namespace JetBrains.ProjectModel.Settings
{
  public class ProjectSyncSettings
  {
  }
}
