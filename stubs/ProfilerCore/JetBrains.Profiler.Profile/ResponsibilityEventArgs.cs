// Stand-in for the profiler's news of something (a snapshot's files) that whoever takes it becomes responsible for.
namespace JetBrains.Profiler.Profile
{
  public sealed class ResponsibilityEventArgs<T>
  {
    private readonly T myArgs;

    public ResponsibilityEventArgs(T args)
    {
      myArgs = args;
    }

    public bool IsTaken { get; private set; }

    public T Take()
    {
      IsTaken = true;
      return myArgs;
    }
  }
}
