/*
 * Pairs a debugger frame record with an optional source occurrence. PsysicalRange, built from the
 * frame's minimum and maximum addresses, is how frames are compared with the active one. Navigate
 * makes the frame current in the debugger and opens its code only when the occurrence is a
 * StackFrameOccurrence.
 */
using Microsoft.VisualStudio.Debugger.Interop;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.IDE;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.MelbeTra.Feature.Services.Occurrences;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public class StackFrame
  {
    private readonly VsDebuggerInternalWrapper myDebuggerInternal;
    public FRAMEINFO Frame { get; }
    [CanBeNull] public IOccurrence Occurrence { get; }

    public StackFrame(FRAMEINFO frame, IOccurrence occurrence, VsDebuggerInternalWrapper debuggerInternal)
    {
      myDebuggerInternal = debuggerInternal;
      Frame = frame;
      Occurrence = occurrence;
    }

    /// <summary>
    /// Built fresh on each read; callers compare it by value with Equals.
    /// </summary>
    public PsysicalStackRange PsysicalRange
    {
      get
      {
        return new PsysicalStackRange(Frame.m_addrMin, Frame.m_addrMax);
      }
    }

    public bool CanNavigate 
    {
      get { return Occurrence != null; }
    }

    public void Navigate(ISolution solution)
    {
      var occurrence = Occurrence;
      // A frame with no occurrence does nothing, not even become the debugger's current frame.
      if (occurrence == null)
        return;
      if (occurrence is StackFrameOccurrence)
      {
        myDebuggerInternal.TrySetDebugStackFrame(Frame.m_pFrame);
        ((INavigatable) occurrence).Navigate(solution, null, true);
      }
      else
      {
        // Other occurrence kinds only switch the debugger's current frame and open no code.
        myDebuggerInternal.TrySetDebugStackFrame(Frame.m_pFrame);
      }
    }
  }
}
