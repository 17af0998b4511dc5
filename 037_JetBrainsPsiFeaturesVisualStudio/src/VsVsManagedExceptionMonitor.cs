/*
 * Watches the Visual Studio debugger for exception events and publishes the stack frame and
 * managed exception seen at each break. VsExceptionTracker fires a signal on every debug exception
 * event. The monitor then waits for the call stack tracker's next non-null frame and reads that
 * frame's "$exception" debug property. From it, it builds an ExceptionInfo under the solution's
 * read lock and stores frame and exception together in CurrentState, from which CurrentException
 * is projected. Inner exceptions are not read at construction; they are built only when
 * BuildInnerExceptions is called.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.BindableLinq.Extensions;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.IDE.Debugger;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.Platform.VisualStudio.SinceVs10.Zones;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.MelbeTra.Feature.Services.Debugger;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.VsIntegration.Zones;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsVsManagedExceptionMonitor : IVsManagedExceptionMonitor
  {
    private static readonly ILogger ourLog = Logger.GetLogger<VsVsManagedExceptionMonitor>();

    public IReadonlyProperty<IExceptionInfo> CurrentException { get; }
    public IReadonlyProperty<IDebuggerStateInfo> CurrentState { get; }

    public VsVsManagedExceptionMonitor(
        Lifetime lifetime, VsDebuggerSettings settings, ISolution solution)
    {
      var exceptionTracker = new VsExceptionTracker(lifetime, settings);
      var callStackTracker = new VSDebuggerCallStackTracker(lifetime, settings);
      // The initial state has no frame and no exception, so IsOnBreakpoint is false until the
      // first break has been processed.
      var currentState = new ViewableProperty<IDebuggerStateInfo>(new DebugInfo(null, null));

      CurrentState = currentState;
      // CurrentException is derived from CurrentState and has no setter of its own, so it changes
      // only when a new DebugInfo is assigned to currentState.
      CurrentException = CurrentState.Select(lifetime, "VsVsManagedExceptionMonitor.CurrentException", x => x.CurrentException).AsReadOnly(lifetime);
      // Each exception event calls Next, which ends the lifetime handed out for the previous event
      // and with it that event's frame subscription and queued work.
      var processExceptionLt = new SequentialLifetimes(lifetime);
      exceptionTracker.OnException.Advise(lifetime, () =>
      {
        var lt = processExceptionLt.Next();
        // The subscription lives on the per-event lifetime, and that lifetime is terminated once a
        // result is published, so a frame change is handled only for the exception event that was
        // current when it arrived.
        callStackTracker.CurrentStackFrame.Change.Advise_NewNotNull(lt, args =>
        {
          // The queued work is bound to lt, and the returned task is not awaited; every failure
          // inside it is caught and logged there.
          solution.Locks.ExecuteOrQueue(lt, "VsDebugState::ProcessException", () => ProcessException().NoAwait());

          async Task ProcessException()
          {
            ExceptionInfo? newValue = null;
            var frame = args.New;
            try
            {
              ourLog.Trace("Recieving stackframe...");
              // A missing frame, or a frame from which no property can be created, leaves
              // debugProperty null, and PrepareException then returns null.
              var debugProperty = frame != null
                ? DebugProperty2.CreateFromStackFrame(lt, frame, true, solution.GetLazySettingsStore())?.WithLifetime(lt)
                : null;
              // The component lifetime drives the debugger property builds, while lt is passed so
              // a superseded event can stop early.
              newValue = await PrepareException(lifetime, ourLog, solution, debugProperty, lt);
              ourLog.Info("Exception [HasException={0}, Type={1}, HasInnerExceptions={2}]",
                newValue != null, newValue?.TypeName, newValue?.HasInnerExceptions);
            }
            catch (Exception e)
            {
              ourLog.LogException(e);
            }
            finally
            {
              // State is published even on failure, so a break always reports the frame, with a
              // null exception when none could be read. A newer exception may have ended this
              // lifetime during the awaits; then nothing is published, so its state is not overwritten.
              if (lt.IsAlive)
              {
                currentState.Value = new DebugInfo(frame, newValue);
                processExceptionLt.TerminateCurrent();
              }
            }
          }
        });

      });
    }

    /// <summary>
    /// Returns null when there is no property, when lt has ended, or when the frame has no
    /// "$exception" child. Otherwise it expands the exception's children and then constructs
    /// ExceptionInfo inside a read lock on the solution.
    /// </summary>
    private static async Task<ExceptionInfo?> PrepareException(Lifetime lifetime, ILogger log,
      ISolution solution, DebugProperty2? property, Lifetime lt)
    {
      if (property == null || !lt.IsAlive) return null;

      log.Trace("Checking for an exception");
      await property.BuildChildrenIfNotBuiltAsync(lifetime);
      var exception = property.LookupChild("$exception");

      if (exception == null || !lt.IsAlive)
      {
        log.Info("StackFrame has no exception");
        return null;
      }

      log.Trace("Collecting exception's info");
      await exception.BuildChildrenIfNotBuiltAsync(lifetime);
      await solution.Locks.Tasks.YieldToIfNeeded(lifetime);
      return await solution.Locks.ExecuteOrQueueReadLockAsync(lifetime,
        "VsVsManagedExceptionMonitor::PrepareException",
        () => new ExceptionInfo(lifetime, log, exception, solution));
    }

    /// <summary>
    /// A snapshot of type name, message, inner-exception flag and parsed stack trace, read from the
    /// exception's debug property children. The property, lifetime and solution are kept so that
    /// InnerExceptions, which is null until then, can be filled later by BuildInnerExceptions.
    /// </summary>
    public class ExceptionInfo : IExceptionInfo
    {
      private readonly Lifetime myLifetime;
      private readonly ILogger myLog;
      private readonly DebugProperty2 myProperty;
      private readonly ISolution mySolution;
      public string TypeName { get; }
      public string? Message { get; }
      public IReadOnlyList<StackTraceInfo> StackTrace { get; }
      public bool HasInnerExceptions { get; }
      public IReadOnlyCollection<IExceptionInfo>? InnerExceptions { get; private set; }

      public ExceptionInfo(Lifetime lifetime, ILogger log, DebugProperty2 property, ISolution solution)
      {
        myLifetime = lifetime;
        myLog = log;
        myProperty = property;
        mySolution = solution;
        TypeName = property.GetTypeName();
        Message = property.LookupChild("Message")?.GetValueSafe();
        HasInnerExceptions = false;
        var innerException = property.LookupChild("InnerException")?.GetValueSafe();
        // A missing inner exception displays as "null" in C# or "Nothing" in Visual Basic. In that
        // case the "InnerExceptions" display is tried instead: "Count == 3" gives count 3 and
        // true, while "Count == 0" or an unparsable text leaves count 0 and false.
        if (innerException is "null" or "Nothing" or null)
        {
          var innerExCount = property.LookupChild("InnerExceptions")?.GetValueSafe();
          int count = 0;
          if (innerExCount != null && innerExCount.StartsWith("Count == ") && int.TryParse(innerExCount.Substring("Count == ".Length), out count))
            HasInnerExceptions = count > 0;
          else
            HasInnerExceptions = false;
          log.Info("Exception has {0} inner exceptions", count);
        }
        else
        {
          HasInnerExceptions = true;
        }
        log.Trace("Parsing stack trace");
        var stackTrace = property.LookupChild("StackTrace")?.GetValue();
        if (stackTrace != null)
        {
          // The debugger shows the trace with escaped separators, so the text "at A()\r\nat B()"
          // with a literal backslash-r-backslash-n becomes two real lines before it is parsed.
          stackTrace = stackTrace
            .Replace("\\r\\n", "\r\n")
            .Replace("\\\\", "\\");
          StackTrace = DebugStacktraceParser.ParseStackTrace(solution, log, stackTrace);
          log.Trace("Stack trace parsed");
        }
      }

      /// <summary>
      /// Does nothing when there is no "InnerException" child. Otherwise the list starts with that
      /// direct inner exception, gains whatever BuildInner finds under "InnerExceptions", and is
      /// assigned to InnerExceptions only after all of it has been built.
      /// </summary>
      public async Task BuildInnerExceptions()
      {
        await mySolution.Locks.Tasks.YieldToIfNeeded(myLifetime);
        var innerEx = myProperty.LookupChild("InnerException");
        if (innerEx != null)
        {
          myLog.Trace("Building inner exceptions");
          await innerEx.BuildChildrenIfNotBuiltAsync(myLifetime);

          var exceptions = new List<IExceptionInfo> {new ExceptionInfo(myLifetime, myLog, innerEx, mySolution)};
          var children = myProperty.LookupChild("InnerExceptions");
          if (children != null)
          {
            await BuildInner(children, exceptions);
          }
          InnerExceptions = exceptions;
        }
      }

      /// <summary>
      /// Children with bracketed names such as "[0]" are taken as exception elements. Enumerable
      /// properties are expanded and each of their children is searched the same way, recursively,
      /// so the depth follows the nesting of the debugger tree.
      /// </summary>
      private async Task BuildInner(IDebugProperty children, List<IExceptionInfo> exceptions)
      {
        await mySolution.Locks.Tasks.YieldTo(myLifetime);
        await children.BuildChildrenIfNotBuiltAsync(myLifetime);

        foreach (var debugProperty in children.GetChildren())
        {
          if (debugProperty is DebugProperty2 debugPropertyImpl)
          {
            var name = debugPropertyImpl.GetName();
            if (name != null && name.StartsWith("[") && name.EndsWith("]"))
            {
              await debugPropertyImpl.BuildChildrenIfNotBuiltAsync(myLifetime);
              exceptions.Add(new ExceptionInfo(myLifetime, myLog, debugPropertyImpl, mySolution));
            }
          }
          if (debugProperty is DebugEnumerableProperty enumerableProperty)
          {
            await enumerableProperty.BuildChildrenIfNotBuiltAsync(myLifetime);

            foreach (var o in enumerableProperty.GetChildren())
            {
              await BuildInner(o, exceptions);
            }
          }
        }
      }
    }

    /// <summary>
    /// Immutable pairing of a frame and its exception, and IsOnBreakpoint simply reports whether a
    /// frame was present.
    /// </summary>
    private class DebugInfo : IDebuggerStateInfo
    {
      private IDebugStackFrame2? myStackFrame;
      private ExceptionInfo? myExceptionInfo;


      public DebugInfo(IDebugStackFrame2? stackFrame2, ExceptionInfo? exceptionInfo)
      {
        myStackFrame = stackFrame2;
        myExceptionInfo = exceptionInfo;
      }

      public bool IsOnBreakpoint => myStackFrame != null;

      public IExceptionInfo? CurrentException => myExceptionInfo;
    }
  }

  /// <summary>
  /// Registers itself as a debug event callback for the given lifetime and unregisters when the
  /// lifetime ends. With no VS debugger available it never registers, so OnException never fires.
  /// </summary>
  public class VsExceptionTracker : IDebugEventCallback2
  {
    public ISimpleSignal OnException { get; } = new SimpleSignal("VsExceptionTracker.OnException");
    private static readonly ILogger ourLog = Logger.GetLogger<VsExceptionTracker>();

    public VsExceptionTracker(
      Lifetime lifetime,
      VsDebuggerSettings settings)
    {
      var debugger = settings.VsDebugger;
      if (debugger == null) return;
      lifetime.Bracket(() => debugger.AdviseDebugEventCallback(this),
        () => debugger.UnadviseDebugEventCallback(this));
    }

    /// <summary>
    /// Only exception events fire the signal, and 0 is returned whatever happens, because any
    /// failure raised by a subscriber is logged here instead of reaching the debugger.
    /// </summary>
    public int Event(IDebugEngine2? pEngine, IDebugProcess2? pProcess, IDebugProgram2? pProgram, IDebugThread2? pThread, IDebugEvent2? pEvent, ref Guid riidEvent, uint dwAttrib)
    {
      try
      {
        if (pEvent is IDebugExceptionEvent2)
        {
          OnException.Fire();
        }
      }
      catch (Exception ex)
      {
        ourLog.LogException(ex);
      }
      return 0;
    }
  }

  /// <summary>
  /// The components of this namespace are loaded only when every listed zone is active.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<IVsTextControlsZone>, IRequire<IDebuggerZone>, IRequire<IVsDebuggerZone>, IRequire<ISinceVs10FrontEnvZone>, IRequire<NavigationZone>, IRequire<PsiFeaturesImplZone>
  {
  }
}
