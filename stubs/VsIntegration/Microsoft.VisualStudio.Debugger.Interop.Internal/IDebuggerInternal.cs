// Stand-in for Visual Studio's internal debugger interface (interop not served): the current stack and program, the
// debugger's options, visualizers and the breakpoint manager.
using Microsoft.VisualStudio.Debugger.Interop;

namespace Microsoft.VisualStudio.Debugger.Interop.Internal
{
  public interface IDebuggerInternal
  {
    IDebugStackFrame2 CurrentStackFrame { get; }
    IEnumDebugFrameInfo2 CurrentStack { get; }
    IDebugProgram2 CurrentProgram { get; }
    IBreakpointManager BreakpointManager { get; }
    int GetDebuggerStringOption(DEBUGGER_STRING_OPTIONS option, out string value);
    int SetDebuggerStringOption(DEBUGGER_STRING_OPTIONS option, string value);
    int GetDebuggerOption(DEBUGGER_OPTIONS option, out uint value);
    int SetDebuggerOption(DEBUGGER_OPTIONS option, uint value);
    int ShowVisualizer(DEBUG_PROPERTY_INFO[] data, uint visualizerId);
  }
}
