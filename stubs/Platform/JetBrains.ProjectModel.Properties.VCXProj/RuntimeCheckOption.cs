// Stand-in for the platform's C++ compiler's basic runtime checks.
namespace JetBrains.ProjectModel.Properties.VCXProj
{
  public enum RuntimeCheckOption
  {
    DefaultRuntimeCheck,
    StackFrameRuntimeCheck,
    UninitializedLocalUsageCheck,
    EnableFastChecks
  }
}
