// Stand-in for the platform's maker of the properties of new files of one project.
namespace JetBrains.ProjectModel.Properties
{
  public interface IProjectFilePropertiesProvider
  {
    IProjectFileProperties CreateProjectFileProperties();
  }
}
