// Stand-in for the profiler's options of the core; unset ones leave the core's defaults.
using JetBrains.Profiler.Configuration.Options;

namespace JetBrains.Profiler.Windows.Options
{
  public class CoreOptions : ICoreOptions
  {
    public CoreConfiguration CoreConfiguration { get; set; }

    public CoreDebug CoreDebug { get; set; }

    /// <summary>Which core logs are written; null writes none.</summary>
    public CoreLogMask? CoreLogMask { get; set; }

    public CoreRegistration CoreRegistration { get; set; }

    public InstructionSet RegistryFreeInstructionSet { get; set; }

    public ControlKind ControlKind { get; set; }
  }
}
