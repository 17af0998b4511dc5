// Stand-in for the platform's owner of the open solution: whether it is the host's own (an IDE's), or one in a backend
// with no windows of its own.
namespace JetBrains.ProjectModel
{
  public interface ISolutionOwner
  {
    bool IsRealSolutionOwner { get; }
  }
}
