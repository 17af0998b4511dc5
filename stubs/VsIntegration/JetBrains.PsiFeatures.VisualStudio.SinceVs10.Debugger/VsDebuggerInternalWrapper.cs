// Stand-in for the IDE integration's wrapper of Visual Studio's internal debugger, which each Visual Studio version's
// component implements: option ids as integers, HRESULTs back.
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  public abstract class VsDebuggerInternalWrapper
  {
    public abstract IVsInternalBreakpoins Breakpoints { get; }
    public abstract IDebugStackFrame2 CurrentStackFrame { get; }
    public abstract IEnumDebugFrameInfo2 CurrentStack { get; }
    public abstract IDebugProgram2 CurrentProgram { get; }
    public abstract int GetDebuggerStringOption(int debuggerStringOption, out string value);
    public abstract int SetDebuggerStringOption(int debuggerStringOption, string cacheFolderFullPath);
    public abstract int GetDebuggerOption(int debuggerOptions, out uint debuggerOption);
    public abstract int SetDebuggerOption(int debuggerOptions, uint value);
    public abstract int ShowVisualizer(DEBUG_PROPERTY_INFO[] data, uint visualizerId);

    /// <summary>Makes the frame the debugger's current one; false where this Visual Studio's wrapper can't.</summary>
    public virtual bool TrySetDebugStackFrame(IDebugStackFrame2 frame) => false;
  }
}
