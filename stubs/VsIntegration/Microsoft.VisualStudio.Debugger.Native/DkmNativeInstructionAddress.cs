// Stand-in for Visual Studio's debugger engine's address of a native instruction in a process.
namespace Microsoft.VisualStudio.Debugger.Native
{
  public class DkmNativeInstructionAddress : DkmInstructionAddress
  {
    public DkmNativeInstructionAddress(DkmProcess process, ulong instructionPointer) : base(process, instructionPointer)
    {
    }
  }
}
