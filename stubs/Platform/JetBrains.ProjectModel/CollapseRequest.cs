// Stand-in for the platform's request to collapse a node of the solution's tree.

namespace JetBrains.ProjectModel
{
  public class CollapseRequest
  {
    public CollapseRequest()
    {
    }

    /// <summary>The node of the element; with its descendants when recursive.</summary>
    public CollapseRequest(Search.IProjectModelElementSearchDescriptor element, bool recursive)
    {
      Element = element;
      Recursive = recursive;
    }

    public Search.IProjectModelElementSearchDescriptor Element { get; private set; }

    public bool Recursive { get; private set; }
  }
}
