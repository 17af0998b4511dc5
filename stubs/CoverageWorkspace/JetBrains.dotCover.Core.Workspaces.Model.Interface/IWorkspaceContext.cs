// Stand-in for the coverage tool's context of a workspace: the objects it was made with, found by type.
namespace JetBrains.dotCover.Core.Workspaces.Model.Interface
{
  public interface IWorkspaceContext
  {
    /// <summary>False, with the default, when the context holds nothing of the type.</summary>
    bool TryGetValue<T>(out T value);
  }
}
