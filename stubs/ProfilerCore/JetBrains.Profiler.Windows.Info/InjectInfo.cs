// Stand-in for the profiler's settings of the code that the coverage core injects: the scope it covers.
namespace JetBrains.Profiler.Windows.Info
{
  public class InjectInfo
  {
    public InjectScope Scope { get; set; } = new InjectScope();
  }
}
