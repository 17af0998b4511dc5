// Stand-in for the platform's request to rename an element of the project model: the element and its new name.
using JetBrains.ProjectModel.Search;

namespace JetBrains.ProjectModel.Interop
{
  public class RenameRequest
  {
    public RenameRequest(IProjectModelElementSearchDescriptor element, string newName)
    {
      Element = element;
      NewName = newName;
    }

    public IProjectModelElementSearchDescriptor Element { get; }

    public string NewName { get; }
  }
}
