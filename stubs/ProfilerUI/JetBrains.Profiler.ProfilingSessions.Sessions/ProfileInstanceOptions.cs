// Stand-in for the profiler's options of a profiling session that its controller window is shown with; the defaults
// here.
namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public class ProfileInstanceOptions
  {
  }
}
