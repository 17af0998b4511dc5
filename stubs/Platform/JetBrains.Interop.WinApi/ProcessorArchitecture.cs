// Stand-in for the platform's processor architectures, valued as Windows' PROCESSOR_ARCHITECTURE_* (some under two names).
namespace JetBrains.Interop.WinApi
{
  public enum ProcessorArchitecture : ushort
  {
    Intel = 0,
    X86 = Intel,
    Arm = 5,
    IA64 = 6,
    Amd64 = 9,
    AMD64 = Amd64,
    Arm64 = 12
  }
}
