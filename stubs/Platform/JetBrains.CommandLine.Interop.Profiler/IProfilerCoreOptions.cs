// Stand-in for the shared command-line options of the profiler core: each a member name of the core's own enums.
namespace JetBrains.CommandLine.Interop.Profiler
{
  public interface IProfilerCoreOptions
  {
    string Configuration { get; }
    string Debug { get; }
    string LogMask { get; }
    string Registration { get; }
    string RegistrationInstructionSet { get; }
  }
}
