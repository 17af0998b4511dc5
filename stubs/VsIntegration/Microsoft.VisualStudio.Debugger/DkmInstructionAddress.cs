// Stand-in for Visual Studio's debugger engine's address of an instruction in a process.
namespace Microsoft.VisualStudio.Debugger
{
  public class DkmInstructionAddress
  {
    protected DkmInstructionAddress(DkmProcess process, ulong instructionPointer)
    {
      Process = process;
      CPUInstructionPart = new CPUInstruction(instructionPointer);
    }

    public DkmProcess Process { get; }

    public CPUInstruction CPUInstructionPart { get; }

    public struct CPUInstruction
    {
      public CPUInstruction(ulong instructionPointer)
      {
        InstructionPointer = instructionPointer;
      }

      public ulong InstructionPointer { get; }
    }
  }
}
