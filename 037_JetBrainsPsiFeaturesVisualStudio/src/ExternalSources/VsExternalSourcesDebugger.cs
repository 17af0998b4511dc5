using System;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Diagnostics;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.MelbeTra.Feature.Services.ExternalSource;
using JetBrains.Util;
using JetBrains.VsIntegration;
using JetBrains.VsIntegration.Shell;
using JetBrains.VsIntegration.Util;
using Microsoft.VisualStudio.Debugger.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using IThreading = JetBrains.Application.Threading.IThreading;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.ExternalSources
{
  [SolutionComponent(InstantiationEx.FileSystemProcessBypassingCachesAware)]
  public class VsExternalSourcesDebugger : IDebugEventCallback2, IDebugProgram
  {
    private static readonly Guid ourGuidStackFrameChangedEvent = new Guid("{ce6f92d3-4222-4b1e-830d-3ecff112bf22}");

    [NotNull] private readonly ShellLocks myShellLocks;
    private readonly Lifetime myLifetime;
    [NotNull] private readonly ILogger myLogger;
    [NotNull] private readonly VsDebuggerInternalWrapper myDebuggerInternal;

    /// <summary>
    /// These can be null because the lifetime end clears them, so queued work must check them again
    /// when it runs.
    /// </summary>
    [CanBeNull] private IExternalSourcesPdbGenerator myPdbGenerator;
    [CanBeNull] private IDebugProgram2 myDebugProgram;

    public VsExternalSourcesDebugger(
      [NotNull] ShellLocks shellLocks,
      Lifetime lifetime,
      [NotNull] ILogger logger,
      [NotNull] RawVsServiceProvider rawVsServiceProvider,
      [NotNull] IExternalSourcesPdbGenerator pdbGenerator,
      [NotNull] VsDebuggerInternalWrapper debuggerInternal)
    {
      myShellLocks = shellLocks;
      myLifetime = lifetime;
      myLogger = logger;
      myPdbGenerator = pdbGenerator;
      myDebuggerInternal = debuggerInternal;

      // If the service is unavailable no callback is registered, so no events ever arrive.
      var debuggerLazy = rawVsServiceProvider.TryGetServiceLazy<SVsShellDebugger, IVsDebugger>();
      var debugger = debuggerLazy.Value;
      // Subscribes now and undoes the subscription when the lifetime terminates.
      if (debugger != null)
        lifetime.Bracket(() => debugger.AdviseDebugEventCallback(this),
          () =>
          {
            debugger.UnadviseDebugEventCallback(this);
            myDebugProgram = null;
            myPdbGenerator = null;
          });
    }

    private void Write(string message)
    {
    }

    private void WriteLine()
    {
    }

    private void WriteLine(string message)
    {
      Write(message);
      WriteLine();
    }

    private void ProcessBreakpointErrorEvent([NotNull] IDebugBreakpointErrorEvent2 breakpointErrorEvent)
    {
      var sourceFile = breakpointErrorEvent.GetBreakpointCSharpDocumentLocation();
      // The "-" placeholder is used only for the log messages.
      var filename = sourceFile != null ? sourceFile.Name : "-";

      WriteLine("Breakpoint error: " + filename);
      myLogger.LogMessage(LoggingLevel.VERBOSE, "Breakpoint error event (file {0})", filename);

      // Generation is requested only for an absolute path to a file that exists, and only while a
      // generator is present that reports it can generate.
      if (sourceFile != null && sourceFile.IsAbsolute && sourceFile.ExistsFile &&
          myPdbGenerator != null && myPdbGenerator.CanGenerate())
      {
        // Runs later on the shell and is bound to the lifetime; the generator is read again with
        // ?. because termination may have cleared it.
        myShellLocks.ExecuteOrQueueEx(myLifetime, "ProcessBreakpointErrorEvent.Generate",
          () => myPdbGenerator?.EnableDebuggingForDecompiledSource(sourceFile, this));
      }
    }

    int IDebugEventCallback2.Event(IDebugEngine2 pEngine, IDebugProcess2 pProcess, IDebugProgram2 pProgram,
      IDebugThread2 pThread,
      IDebugEvent2 pEvent, ref Guid riidEvent, uint dwAttrib)
    {
      // The program is recorded for every event type, before any event-specific handling.
      myDebugProgram = pProgram; // capture current debug program ASAP

      if (pEvent is IDebugBreakpointErrorEvent2 breakpointErrorEvent)
        ProcessBreakpointErrorEvent(breakpointErrorEvent);

      // Returns S_OK (0) for every event.
      return 0;
    }

    // Get VS Debugger wrapper for current debugged program (if any)
    [CanBeNull]
    private IDebugProgram2 DebugProgram => myDebuggerInternal.CurrentProgram ?? myDebugProgram;

    /// <summary>
    /// Logs the path, then searches the program chosen by DebugProgram; the result is null when no
    /// module is found.
    /// </summary>
    [CanBeNull]
    private IDebugModule3 FindModule([NotNull] FileSystemPath assemblyPath)
    {
      myLogger.LogMessage(LoggingLevel.VERBOSE, "Try find module {0}", assemblyPath);

      return VsDebuggerUtil.FindModule(assemblyPath, DebugProgram);
    }
  }
}
