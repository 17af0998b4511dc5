// Stand-in for the platform's properties of a task of the application: whether it runs under the read lock.
namespace JetBrains.Application.Threading.Tasks
{
  public sealed class TaskJetProperties
  {
    private TaskJetProperties(bool withReadLock)
    {
      UnderReadLock = withReadLock;
    }

    public TaskJetProperties()
    {
    }

    internal bool UnderReadLock { get; private set; }

    /// <summary>Whether the task runs under the read lock.</summary>
    public bool TakeReadLock
    {
      get => UnderReadLock;
      set => UnderReadLock = value;
    }

    public static readonly TaskJetProperties WithReadLock = new TaskJetProperties(true);
  }
}
