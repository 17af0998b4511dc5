// Stand-in for Visual Studio's debugger engine's process being debugged (the engine is not rebuilt): its connection, and
// the names of its methods by the address of their code, as the engine reads them from the symbols.
using System.Collections.Generic;
using Microsoft.VisualStudio.Debugger.Native;

namespace Microsoft.VisualStudio.Debugger
{
  public class DkmProcess
  {
    public DkmProcess(DkmTransportConnection connection)
    {
      Connection = connection;
    }

    public DkmTransportConnection Connection { get; }

    public IDictionary<ulong, string> MethodNames { get; } = new Dictionary<ulong, string>();

    public DkmNativeInstructionAddress CreateNativeInstructionAddress(ulong instructionPointer) =>
      new DkmNativeInstructionAddress(this, instructionPointer);
  }
}
