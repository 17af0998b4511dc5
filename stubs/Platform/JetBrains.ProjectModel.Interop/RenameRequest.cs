// Stand-in for the platform's request to rename an element of the project model.

namespace JetBrains.ProjectModel.Interop
{
  public class RenameRequest
  {
  }
}
