/*
 * Tracks Visual Studio debugger state for a solution's call-stack features. Mode changes set
 * IsBreak and fire DbgModeChanged. Debug events that mark expressions dirty because of a mode
 * transition fire ExpressionDirty, and each firing recomputes ActivePsysicalStackRange from the
 * current stack frame, which presenters compare against frames to mark the active one. Signals and
 * subscriptions are bounded by the component lifetime, and CreateSession makes navigation sessions
 * whose lifetimes are nested in it.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger.Vs;
using JetBrains.ProjectModel;
using JetBrains.Util;
using Microsoft.VisualStudio.Shell.Interop;
using JetBrains.Interop.WinApi;
using JetBrains.Util.Logging;
using JetBrains.VsIntegration.Shell.EnvDte;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  using DebuggerInterop = Microsoft.VisualStudio.Debugger.Interop;
  /// <summary>
  /// Physical address bounds of one stack frame as reported by the debugger; the default value is
  /// stored when there is no current frame.
  /// </summary>
  public struct PsysicalStackRange
  {
    public ulong paddrMin;
    public ulong paddrMax;

    public PsysicalStackRange(ulong paddrMin, ulong paddrMax)
    {
      this.paddrMin = paddrMin;
      this.paddrMax = paddrMax;
    }
  }

  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class GotoCallStackManager
  {
    [NotNull]
    public ISimpleSignal ExpressionDirty { get; }
    [NotNull]
    public IProperty<PsysicalStackRange> ActivePsysicalStackRange { get; }

    public IProperty<bool> IsBreak { get; }
    public ISimpleSignal DbgModeChanged { get; }

    [NotNull] private readonly Lifetime myLifetime;
    private readonly IEnvDteWrapper myDte;

    public GotoCallStackManager([NotNull] Lifetime lifetime, Lazy<IVsDebugger> debugger, VsDebuggerInternalWrapper debuggerInternal, IEnvDteWrapper dte, ILogger logger)
    {
      myLifetime = lifetime;
      myDte = dte;
      IsBreak = new Property<bool>(lifetime, "CallStackManager.IsBreak", false);
      DbgModeChanged = new SimpleSignal(lifetime, "CallStackManager.DbgModeChanged");
      ExpressionDirty = new SimpleSignal(lifetime, "CallStackChangesNotifier.ExpressionDirty");
      ActivePsysicalStackRange = new Property<PsysicalStackRange>(lifetime, "CallStackManager.ActivePsysicalStackRange");


      // Forcing the lazy value here resolves the debugger service when this component is created.
      var debuggerValue = debugger.Value;

      var events = new DebuggerEventsDelegateEventSink(mode =>
      {
        logger.Verbose("Debugger mode changed to {0}", mode);
        IsBreak.Value = mode == DBGMODE.DBGMODE_Break;
        DbgModeChanged.Fire();
      });
      var loggerEvents = new DebuggerEventCallback(this);
      // AddBracket runs the advise immediately and the unadvise when the lifetime ends, so the
      // callback stays registered exactly while the component lives.
      lifetime.AddBracket(() => debuggerValue.AdviseDebugEventCallback(loggerEvents), () => debuggerValue.UnadviseDebugEventCallback(loggerEvents));
      // The cookie returned here is what the unadvise call at lifetime end needs.
      debuggerValue.AdviseDebuggerEvents(events, out uint cookie);
      lifetime.AddAction(() => debuggerValue.UnadviseDebuggerEvents(cookie));

      ExpressionDirty.Advise(lifetime, () =>
      {
        var stackFrame = debuggerInternal.CurrentStackFrame;
        if (stackFrame != null)
        {
          HResultHelpers.Assert(stackFrame.GetPhysicalStackRange(out ulong min, out ulong max));
          ActivePsysicalStackRange.Value = new PsysicalStackRange(min, max);
        }
        else
          ActivePsysicalStackRange.Value = default(PsysicalStackRange);
      });

    }

    /// <summary>
    /// The session lifetime is a child of the manager's, so a session ends no later than the
    /// component; index is the starting position in frames.
    /// </summary>
    public GotoCallStackSession CreateSession(int index, List<StackFrame> frames)
    {
      return new GotoCallStackSession(Lifetime.Define(myLifetime), frames, index);
    }

    private class DebuggerEventCallback : DebuggerInterop.IDebugEventCallback2
    {
      private static readonly ILogger ourLog = Logger.GetLogger(typeof(DebuggerEventCallback));

      private readonly GotoCallStackManager myParent;

      public DebuggerEventCallback(GotoCallStackManager parent)
      {
        myParent = parent;
      }

      int DebuggerInterop.IDebugEventCallback2.Event(DebuggerInterop.IDebugEngine2 pEngine, DebuggerInterop.IDebugProcess2 pProcess,
        DebuggerInterop.IDebugProgram2 pProgram, DebuggerInterop.IDebugThread2 pThread, DebuggerInterop.IDebugEvent2 pEvent, ref Guid riidEvent,
        uint dwAttrib)
      {
        // Only dirty events caused by a mode transition refresh the active range; other dirty
        // events are ignored.
        if (pEvent is IDebugExpressionsDirtyEvent dirtyEvent)
        {
          if (dirtyEvent.CausedByModeTransition)
            myParent.ExpressionDirty.Fire();
        }

        ourLog.LogMessage(LoggingLevel.VERBOSE, $"debugger event: id, {riidEvent}, is null = {myParent.myDte.Debugger.Breakpoints == null}");
        // Error events get no further handling; their message details are only written to the log.
        if (pEvent is DebuggerInterop.IDebugErrorEvent2 errorEvent)
        {
          // GetErrorMessage fills the message type into this one-element array.
          var pMessageType = new DebuggerInterop.enum_MESSAGETYPE[1];
          errorEvent.GetErrorMessage(pMessageType, out var pbstrErrorMessage, out int pErrorLevel, out uint pdwType,
            out var pbstrHelpFileName, out var pdwHelpId);
          ourLog.LogMessage(LoggingLevel.ERROR, $"debugger event error recieved: messageType: {pMessageType[0]}, errorFormat: {pbstrErrorMessage}, pdwType: {pdwType}, help file name: {pbstrHelpFileName}, help id: {pdwHelpId}");
        }

        // Zero is S_OK, so every event is reported back to the debugger as handled.
        return 0;
      }
    }

    /// <summary>
    /// Delegate for Debugger mode events.
    /// </summary>
    private class DebuggerEventsDelegateEventSink : IVsDebuggerEvents
    {
      private readonly Action<DBGMODE> myAction;

      public DebuggerEventsDelegateEventSink(Action<DBGMODE> action)
      {
        myAction = action;
      }

      /// <summary>
      /// Forwards each mode change to the delegate and reports S_OK.
      /// </summary>
      public int OnModeChange(DBGMODE dbgmodeNew)
      {
        myAction(dbgmodeNew);
        return 0;
      }
    }
  }
}
