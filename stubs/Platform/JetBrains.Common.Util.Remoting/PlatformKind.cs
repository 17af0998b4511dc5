// Stand-in for the profilers' architectures that a helper process can be started for.
namespace JetBrains.Common.Util.Remoting
{
  public enum PlatformKind
  {
    CurrentArchitecture,
    X86,
    X64
  }
}
