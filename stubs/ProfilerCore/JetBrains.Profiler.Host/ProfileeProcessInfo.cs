// Stand-in for the profiler's description of a profiled process.
namespace JetBrains.Profiler.Host
{
  public class ProfileeProcessInfo
  {
    public ProfileeProcessInfo(int processId, string name)
    {
      ProcessId = processId;
      Name = name;
    }

    public int ProcessId { get; }

    public string Name { get; }

    /// <summary>The executable that the process runs, by its name.</summary>
    public string Executable => Name;
  }
}
