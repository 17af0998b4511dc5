// Stand-in for the platform's settings key of the project model's synchronizer: whether the backend reads the solution's
// project model from the disk.
using JetBrains.Application.Settings;

namespace JetBrains.ProjectModel.Settings.Schema
{
  [SettingsKey(typeof(HierarchySettings), "Project model synchronizer")]
  public class ProjectModelSynchronizerSettings
  {
    [SettingsEntry(true, "Read the project model from the disk")]
    public bool ReadProjectModelFromDisk;
  }
}
