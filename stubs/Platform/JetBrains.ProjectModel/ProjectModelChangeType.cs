// Stand-in for the platform's kinds of a change of an element of the project model.
namespace JetBrains.ProjectModel
{
  public enum ProjectModelChangeType
  {
    ADDED,
    REMOVED,
    /// <summary>The element stands at its place as another one (of another kind, say).</summary>
    REPLACED,
    RENAMED,
    MOVED
  }
}
