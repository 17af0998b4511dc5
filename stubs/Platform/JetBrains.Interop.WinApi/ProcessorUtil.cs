// Stand-in for the platform's processor helpers.
using System.Runtime.InteropServices;

namespace JetBrains.Interop.WinApi
{
  public static class ProcessorUtil
  {
    /// <summary>The architecture of the machine's operating system.</summary>
    public static ProcessorArchitecture NativeArchitecture
    {
      get
      {
        switch (RuntimeInformation.OSArchitecture)
        {
          case Architecture.X86: return ProcessorArchitecture.X86;
          case Architecture.Arm: return ProcessorArchitecture.Arm;
          case Architecture.Arm64: return ProcessorArchitecture.Arm64;
          default: return ProcessorArchitecture.AMD64;
        }
      }
    }
  }
}
