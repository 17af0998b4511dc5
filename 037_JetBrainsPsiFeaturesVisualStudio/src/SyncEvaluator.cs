/*
 * Evaluates parsed expressions and enumerates a property's children through the Visual Studio
 * debugger. Each evaluation runs Processor in a task that runs synchronously on the default
 * scheduler, so the returned task has already finished. Child enumeration goes to an optional
 * async builder when one is registered. Otherwise it takes a legacy path that first moves to the
 * main thread and then calls EnumChildren directly. A small struct at the end pairs sequential
 * lifetimes with the lifetime most recently handed out.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.UI.Interop;
using JetBrains.Util.Threading.Tasks;
using SequentialLifetimes = JetBrains.DataFlow.SequentialLifetimes;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  /// <summary>
  /// Main thread.
  /// Utility for VS debugger interactions.
  /// If it is a requirement to use <see cref="IDebugEngineLauncher2"/>, use <see cref="JetPublicDebugEngineLauncher"/>
  /// </summary>
  /// All debug extensions must interact with VS debugger in the same way, hence, using this prefer
  /// <see cref="SyncEvaluator"/> for all VS interactions.
  [ShellComponent]
  public class SyncEvaluator
  {
    public SyncEvaluator(ShellLocks locks, IOptional<IAsyncVsDebugChildrenBuilder> childBuilder)
    {
      Locks = locks;
      // CanBeNull gives null when no builder is registered; each children method checks this
      // before falling back to the legacy path.
      ChildrenBuilder = childBuilder.CanBeNull;
    }

    public ShellLocks Locks { get; }

    [CanBeNull]
    public IAsyncVsDebugChildrenBuilder ChildrenBuilder{ get; }

    [ItemCanBeNull]
    [Obsolete("Prefer to use EvaluateSync_Safe or overload that returns a Task. Call this method only with HiddenScheduler context.")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public Task<IDebugProperty2> Evaluate([NotNull] IDebugExpression2 expression2)
    {
      // Defaults to an evaluation that forbids side effects and raises no events, with the shared
      // default timeout.
      return Evaluate(expression2, enum_EVALFLAGS.EVAL_NOSIDEEFFECTS | enum_EVALFLAGS.EVAL_NOEVENTS,
        DebugProperty2.EVALUATION_TIMEOUT);
    }

    [ItemCanBeNull]
    public Task<IDebugProperty2> Evaluate([NotNull] IDebugExpression2 expression, enum_EVALFLAGS flags, uint timeout)
    {
      // Because the task runs synchronously, the evaluation is done when this returns, and the
      // hidden scheduler keeps the caller's scheduler from being current inside it.
      return TaskUtil.ExecuteWithDefaultScheduler(() => Processor(new EvalProperties(expression, flags, timeout)));
    }

    [CanBeNull]
    public IDebugProperty2 EvaluateSync_Safe([NotNull] IDebugExpression2 expression, enum_EVALFLAGS flags, uint timeout) => Evaluate(expression, flags, timeout).Result;

    [CanBeNull]
    [Obsolete("Use Evaluate method that hide scheduler. This method can cause deadlock on UI thread.")]
    public IDebugProperty2 EvaluateSync([NotNull] IDebugExpression2 expression, enum_EVALFLAGS flags, uint timeout) => Processor(new EvalProperties(expression, flags, timeout));

    [CanBeNull]
    private IDebugProperty2 Processor(EvalProperties properties)
    {
      // Any failing HRESULT becomes null; on success, whatever the engine put in result is passed
      // through.
      if (((HResults)properties.Expression.EvaluateSync(properties.Flags, properties.Timeout, null, out var result)).Succeeded())
      {
        return result;
      }

      return null;
    }

    /// <summary>
    /// Builds property children asynchronously. This method switches to main thread, requires hidden scheduler context and switches lifetime context to main thread. 
    /// </summary>
    public Task<IDebugBuiltChildren> DebugBuildChildrenAsync(Lifetime lifetime, [NotNull] DebugPropertyOrStackFrame property,
      enum_DEBUGPROP_INFO_FLAGS flags, int offset, int length)
    {
      // The registered builder receives no flags; only the legacy path passes them to
      // EnumChildren.
      if (ChildrenBuilder != null)
      {
        return ChildrenBuilder.BuildChildrenAsync(lifetime, property, offset, length);
      }

      return DebugBuiltChildrenLegacyOnMain(lifetime, property.Property2, flags, offset, length);
    }

    internal async Task<IDebugBuiltChildren> DebugBuiltChildrenLegacyOnMain(Lifetime lifetime, IDebugProperty2 property,
      enum_DEBUGPROP_INFO_FLAGS flags, int offset, int length)
    {
      // Switches to the main thread if needed, because DebugBuiltChildrenLegacy asserts it.
      await Locks.Tasks.YieldToIfNeeded(lifetime);

      return DebugBuiltChildrenLegacy(property, flags, offset, length);
    }

    public Task<(int Count, DEBUG_PROPERTY_INFO Last)> CountChildrenAndGetLastLegacyAsync(Lifetime lifetime, [NotNull] DebugPropertyOrStackFrame property)
    {
      if (ChildrenBuilder != null)
      {
        return ChildrenBuilder.CountChildrenAndGetLastAsync(lifetime, property);
      }

      return CountChildrenAndGetLastLegacyOnMain(lifetime, property.Property2);
    }

    internal async Task<(int Count, DEBUG_PROPERTY_INFO Last)> CountChildrenAndGetLastLegacyOnMain(Lifetime lifetime,
      IDebugProperty2 property)
    {
      await Locks.Tasks.YieldToIfNeeded(lifetime);

      CountChildrenAndGetLastLegacy(property, out var count, out var last);

      return (count, last);
    }

    internal void CountChildrenAndGetLastLegacy(IDebugProperty2 property, out int count, out DEBUG_PROPERTY_INFO last)
    {
      Locks.AssertMainThread();

      // Asks only for the property object and name, and forbids function evaluation, so counting
      // runs no code in the debuggee.
      var flags = enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME |
                  enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NOFUNCEVAL;
      // Offset 0 with length int.MaxValue covers all children; the using disposes them once count
      // and last are read.
      using var children = DebugBuiltChildrenLegacy(property, flags, 0, int.MaxValue);
      if (children == null || !children.IsSucceeded)
      {
        // Unlike DebugBuiltChildrenLegacy, which returns null on failure, this throws, so the
        // async callers get a faulted task.
        throw new InvalidOperationException("Cannot enumerate DebugProperty children");
      }

      count = children.Count;
      // With three children, last is the entry at index 2; with none, it is a default
      // DEBUG_PROPERTY_INFO.
      last = count > 0 ? children[count - 1] : default;
    }

    internal VsDebugChildrenBuilt DebugBuiltChildrenLegacy(IDebugProperty2 property, enum_DEBUGPROP_INFO_FLAGS flags, int offset,
      int length)
    {
      Locks.AssertMainThread();

      var filter = EnumChildrenFiltersGuids.GuidFilterAllLocalsPlusArgs;
      // Filters to locals plus arguments, uses radix 10, sets every attribute flag bit, passes an
      // empty name and uses the default timeout.
      if (((HResults)property.EnumChildren(flags, 10, ref filter, unchecked((enum_DBG_ATTRIB_FLAGS)~0L), "",
          DebugProperty2.EVALUATION_TIMEOUT,
          out var result)).Succeeded())
      {
        // A success with no enumerator is treated like a failure and gives null.
        if (result != null)
        {
          return new VsDebugChildrenBuilt(result, offset, length);
        }
      }

      return null;
    }

    public readonly struct EvalProperties
    {
      [NotNull] public readonly IDebugExpression2 Expression;
      public readonly enum_EVALFLAGS Flags;
      public readonly uint Timeout;

      public EvalProperties([NotNull] IDebugExpression2 expression, enum_EVALFLAGS flags, uint timeout)
      {
        Expression = expression;
        Flags = flags;
        Timeout = timeout;
      }
    }
  }

  /// <summary>
  /// Wraps SequentialLifetimes and keeps the lifetime last returned by Next in Current.
  /// </summary>
  public struct SequentialLifetimesWithCurrentDecorator
  {
    public Lifetime Current { get; private set; }

    public bool IsCurrentTerminated => myLifetimes.IsCurrentTerminated;

    private readonly SequentialLifetimes myLifetimes;

    public SequentialLifetimesWithCurrentDecorator(Lifetime lifetime)
    {
      myLifetimes = new SequentialLifetimes(lifetime);
    }

    public Lifetime Next()
    {
      var lt = myLifetimes.Next();
      Current = lt;
      return lt;
    }

    public void TerminateCurrent()
    {
      // Current is left as is, so it still returns the now terminated lifetime; check
      // IsCurrentTerminated.
      myLifetimes.TerminateCurrent();
    }
  }
}
