// Stand-in for the platform's operations that edit the project model's files and folders as the disk changes.
namespace JetBrains.Application.ProjectModel
{
  public interface IProjectModelEditorOperations
  {
  }
}
