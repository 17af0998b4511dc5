// Stand-in for the coverage workspace's id of a progress that the client shows for a task the workspace runs.
namespace JetBrains.dotCover.Workspace.Contract.Infrastructure
{
  public sealed class ProgressId
  {
    public ProgressId(int id)
    {
      Id = id;
    }

    public int Id { get; }
  }
}
