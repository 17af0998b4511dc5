// Stand-in for the platform's file of a project in the project model: where it is (as an item), its properties.
namespace JetBrains.ProjectModel
{
  public interface IProjectFile : IProjectItem
  {
    JetBrains.ProjectModel.Properties.IProjectFileProperties Properties { get; }
  }
}
