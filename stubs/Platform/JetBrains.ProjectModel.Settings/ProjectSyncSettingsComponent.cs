// Stand-in for the platform's component that holds the settings of the synchronization of projects with the disk.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Settings
{
  [SolutionComponent]
  public class ProjectSyncSettingsComponent
  {
    public ProjectSyncSettingsComponent(Lifetime lifetime)
    {
      Settings = new Property<ProjectSyncSettings>(lifetime, "ProjectSyncSettingsComponent::Settings", new ProjectSyncSettings());
    }

    public IProperty<ProjectSyncSettings> Settings { get; }
  }
}
