// Stand-in for the shared command-line options of the profiler core; unset, each leaves the core's default.
namespace JetBrains.CommandLine.Interop.Profiler
{
  public class ProfilerCoreOptions : IProfilerCoreOptions
  {
    public string Configuration { get; set; }
    public string Debug { get; set; }
    public string LogMask { get; set; }
    public string Registration { get; set; }
    public string RegistrationInstructionSet { get; set; }
  }
}
