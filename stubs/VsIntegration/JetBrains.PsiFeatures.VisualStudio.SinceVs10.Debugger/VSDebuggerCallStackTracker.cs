// Stand-in for the IDE integration's follower of Visual Studio's current stack frame: the top frame of the thread that
// stopped (at a breakpoint, a step, an exception or a break), and none once the program ends; the values that functions
// returned as the program ran up to a stop.
using System;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  public class VSDebuggerCallStackTracker : IDebugEventCallback2
  {
    public VSDebuggerCallStackTracker(Lifetime lifetime, VsDebuggerSettings settings)
    {
      CurrentStackFrame = new Property<IDebugStackFrame2>(lifetime, "VSDebuggerCallStackTracker.CurrentStackFrame", null);
      var debugger = settings.VsDebugger;
      if (debugger == null) return;
      lifetime.Bracket(() => debugger.AdviseDebugEventCallback(this), () => debugger.UnadviseDebugEventCallback(this));
    }

    public IProperty<IDebugStackFrame2> CurrentStackFrame { get; }

    private System.Collections.Generic.List<IDebugProperty2> myPendingReturnValues = new System.Collections.Generic.List<IDebugProperty2>();

    /// <summary>The values that the functions returned while the program ran up to the last stop, in order.</summary>
    public System.Collections.Generic.IReadOnlyList<IDebugProperty2> AccumulatedReturnValues { get; private set; } = new IDebugProperty2[0];

    public int Event(IDebugEngine2 pEngine, IDebugProcess2 pProcess, IDebugProgram2 pProgram, IDebugThread2 pThread, IDebugEvent2 pEvent,
      ref Guid riidEvent, uint dwAttrib)
    {
      if (pEvent is IDebugBreakpointEvent2 || pEvent is IDebugStepCompleteEvent2 || pEvent is IDebugExceptionEvent2 || pEvent is IDebugBreakEvent2 ||
          pEvent is IDebugEntryPointEvent2)
      {
        AccumulatedReturnValues = myPendingReturnValues;
        myPendingReturnValues = new System.Collections.Generic.List<IDebugProperty2>();
        CurrentStackFrame.Value = TopFrame(pThread);
      }
      else if (pEvent is IDebugReturnValueEvent2 returnValueEvent && returnValueEvent.GetReturnValue(out var returnValue) >= 0 && returnValue != null)
        myPendingReturnValues.Add(returnValue);
      else if (pEvent is IDebugProgramDestroyEvent2)
        CurrentStackFrame.Value = null;
      return 0;
    }

    private static IDebugStackFrame2 TopFrame(IDebugThread2 thread)
    {
      if (thread == null || thread.EnumFrameInfo(enum_FRAMEINFO_FLAGS.FIF_FRAME, 10, out var frames) < 0 || frames == null)
        return null;
      var info = new FRAMEINFO[1];
      uint fetched = 0;
      return frames.Next(1, info, ref fetched) == 0 && fetched == 1 ? info[0].m_pFrame : null;
    }
  }
}
