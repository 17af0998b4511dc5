// Stand-in for the platform's properties of a task of the application: whether it runs under the read lock.
namespace JetBrains.Application.Threading.Tasks
{
  public sealed class TaskJetProperties
  {
    private TaskJetProperties(bool withReadLock)
    {
      UnderReadLock = withReadLock;
    }

    internal bool UnderReadLock { get; }

    public static readonly TaskJetProperties WithReadLock = new TaskJetProperties(true);
  }
}
