/*
 * Builds lists of debugger children and child counts for Visual Studio debugger objects, and turns
 * COM async callbacks into Tasks. Both public entry points switch to the main thread and create a
 * CompletionHandler that carries one TaskCompletionSource. They then go through
 * StartBuildChildrenOnMain, which tries a stack frame first, then an async-capable property, then
 * the synchronous legacy path. The async paths start a provider operation tied to the lifetime,
 * and OnComplete settles the task later; the legacy path settles it before returning. Child
 * results are wrapped so that callers index them by absolute position even though the fetch began
 * at an offset.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.UI.Interop;
using JetBrains.Util;
using Microsoft.VisualStudio.Debugger.Interop;
using Range = System.Range;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.Debugger
{
  [ShellComponent(Instantiation.ContainerAsyncPrimaryThread)]
  public class SinceVs16AsyncDebugChildrenBuilder : PsiFeatures.VisualStudio.SinceVs10.Debugger.IAsyncVsDebugChildrenBuilder
  {
    /// <summary>
    /// Used only to yield to the main thread before any debugger call.
    /// </summary>
    private readonly IShellLocks locks;

    public SinceVs16AsyncDebugChildrenBuilder(IShellLocks locks)
    {
      this.locks = locks;
    }

    public async Task<PsiFeatures.VisualStudio.SinceVs10.Debugger.IDebugBuiltChildren> BuildChildrenAsync(
      Lifetime lifetime, PsiFeatures.VisualStudio.SinceVs10.Debugger.DebugPropertyOrStackFrame property,
      int offset, int length)
    {
      // Moves to the main thread with idle interactive scheduling when not already there, so the
      // COM calls that follow run after this point.
      await locks.Tasks.YieldToIfNeeded(lifetime, scheduling: Scheduling.MainThreadIdleInteractive);
      var completionHandler = new CompletionHandler(offset)
      {
        ChildrenSource = new TaskCompletionSource<PsiFeatures.VisualStudio.SinceVs10.Debugger.IDebugBuiltChildren>()
      };
      // The range is absolute: offset 5 and length 10 give 5..15, and the handler keeps offset 5
      // so the wrapper can map absolute indices back to the fetched array.
      StartBuildChildrenOnMain(lifetime, property, offset..(offset + length), completionHandler);
      
      // Completes when OnComplete or the legacy path sets the source; a canceled hr gives a
      // canceled task, and any other failure gives an InvalidOperationException.
      return await completionHandler.ChildrenSource.Task;
    }

    public async Task<(int, DEBUG_PROPERTY_INFO)> CountChildrenAndGetLastAsync(Lifetime lifetime,
      PsiFeatures.VisualStudio.SinceVs10.Debugger.DebugPropertyOrStackFrame property)
    {
      await locks.Tasks.YieldToIfNeeded(lifetime, scheduling: Scheduling.MainThreadIdleInteractive);

      // Counting asks for every child from 0 via Range.All, so the handler offset is 0 and only
      // CountSource is set.
      var completionHandler = new CompletionHandler(0)
      {
        CountSource = new TaskCompletionSource<(int, DEBUG_PROPERTY_INFO)>()
      };

      StartBuildChildrenOnMain(lifetime, property, Range.All, completionHandler);

      return await completionHandler.CountSource.Task;
    }

    private void StartBuildChildrenOnMain(Lifetime lifetime,
      PsiFeatures.VisualStudio.SinceVs10.Debugger.DebugPropertyOrStackFrame property,
      Range range, CompletionHandler handler)
    {
      // Stack frames are checked first, and the synchronous legacy path runs only when Property2
      // is not the newer interface either.
      if (property.StackFrame2 is IDebugStackFrame157 frame157)
      {
        BuildChildrenAsync(lifetime, frame157, range, handler);
        return;
      }
      
      if (property.Property2 is IDebugProperty157 property157)
      {
        BuildChildrenAsync(lifetime, property157, range, handler);
        return;
      }
      
      BuildChildrenLegacy(property.Property2, range, handler);
    }

    private void BuildChildrenAsync(Lifetime lifetime,
      IDebugProperty157 property157,
      Range range, CompletionHandler handler)
    {
      // Resolving against int.MaxValue lets open ranges work: Range.All becomes offset 0 with
      // length int.MaxValue, and 5..15 becomes (5, 10).
      var (offset, length) = range.GetOffsetAndLength(int.MaxValue);
      property157.GetChildPropertyProvider(
          (uint)(enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_TYPE |
                 enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_ATTRIB |
                 enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE_AUTOEXPAND),
          10, 1000, out var provider)
        .AssertSucceeded();
      provider.GetPropertiesAsync((uint)offset, (uint)length, handler, out var asyncOperation).AssertSucceeded();
      // Bracket begins the operation now and calls Cancel when the lifetime terminates, so ending
      // the lifetime asks the pending fetch to stop; AssertSucceeded checks each HRESULT.
      lifetime.Bracket(
        () => asyncOperation.BeginExecute().AssertSucceeded(),
        () => asyncOperation.Cancel());
    }
    
    private void BuildChildrenAsync(Lifetime lifetime,
      IDebugStackFrame157 stackFrame157,
      Range range, CompletionHandler handler)
    {
      var (offset, length) = range.GetOffsetAndLength(int.MaxValue);

      // Same flow as the property overload, except that the provider comes from the frame filtered
      // by this guid, which the API takes by ref.
      var guid = PsiFeatures.VisualStudio.SinceVs10.Debugger.EnumChildrenFiltersGuids.GuidFilterAllLocalsPlusArgs;
      stackFrame157.GetPropertyProvider(
        (uint)(enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_TYPE |
               enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_ATTRIB |
               enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE_AUTOEXPAND),
        10, ref guid, 1000, out var provider).AssertSucceeded();
      provider.GetPropertiesAsync((uint)offset, (uint)length, handler, out var asyncOperation).AssertSucceeded();
      lifetime.Bracket(
        () => asyncOperation.BeginExecute().AssertSucceeded(),
        () => asyncOperation.Cancel());
    }

    /// <summary>
    /// Runs synchronously and sets each source that is present before returning, so the awaiting
    /// task is already complete when control goes back.
    /// </summary>
    private void BuildChildrenLegacy(IDebugProperty2 property, Range range, CompletionHandler handler)
    {
      int countTotal = 0;
      DEBUG_PROPERTY_INFO last = default;
      if (handler.CountSource is not null)
      {
        PsiFeatures.VisualStudio.SinceVs10.Debugger.VsLegacyDebugChildrenEvaluator.
          CountChildrenAndGetLastLegacy(property, ref countTotal, ref last);
        handler.CountSource.SetResult((countTotal, last));
      }

      if (handler.ChildrenSource is not null)
      {
        var built = PsiFeatures.VisualStudio.SinceVs10.Debugger.VsLegacyDebugChildrenEvaluator.DebugBuiltChildrenLegacy(
          property, enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_TYPE |
                    enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_ATTRIB |
                    enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_VALUE_AUTOEXPAND,
          range.Start.Value, range.End.Value);
        handler.ChildrenSource.SetResult(built);
      }
    }

    /// <summary>
    /// Receives the provider's completion callback and turns its HRESULT into a result, a
    /// cancellation or an exception on whichever source is set.
    /// </summary>
    class CompletionHandler : IAsyncDebugGetPropertiesCompletionHandler
    {
      private const int COR_E_OPERATIONCANCELED = unchecked((int)0x8013153B);

      private readonly int offset;

      public CompletionHandler(int offset) => this.offset = offset;

      public TaskCompletionSource<PsiFeatures.VisualStudio.SinceVs10.Debugger.IDebugBuiltChildren> ChildrenSource { get; init; }
      public TaskCompletionSource<(int, DEBUG_PROPERTY_INFO)> CountSource { get; init; }

      public int OnComplete(int hr, uint countTotal, IListDebugPropertyInfo pDebugPropertyInfos)
      {
        if (ChildrenSource is not null)
        {
          // A non-negative hr counts as success; the items fill the array from index 0 but belong
          // to absolute position offset.
          if (hr >= 0)
            ChildrenSource.SetResult(new DebugPropertyInfoListWrapper(hr,
              ToArray(0, (int)countTotal, pDebugPropertyInfos), offset));
          else if (hr == COR_E_OPERATIONCANCELED)
            ChildrenSource.SetCanceled();
          else ChildrenSource.SetException(new InvalidOperationException($"Operation failed with hresult {hr}."));
        }

        if (CountSource is not null)
        {
          // The count is the number of items actually in the list, and the last item is default
          // when the list is empty.
          if (hr >= 0)
            CountSource.SetResult((pDebugPropertyInfos.Count,
              pDebugPropertyInfos.Count > 0 ? pDebugPropertyInfos[pDebugPropertyInfos.Count - 1] : default));
          else if (hr == COR_E_OPERATIONCANCELED)
            CountSource.SetCanceled();
          else CountSource.SetException(new InvalidOperationException($"Operation failed with hresult {hr}."));
        }

        // Returns 0 whatever hr was, because failures reach the caller through the task instead.
        return 0;
      }

      private static DEBUG_PROPERTY_INFO[] ToArray(
        int offset, int length, IListDebugPropertyInfo pDebugPropertyInfos)
      {
        var items = new DEBUG_PROPERTY_INFO[length];
        // GetItems can report fewer items through length: asking for 10 and receiving 7 trims the
        // array to 7.
        pDebugPropertyInfos.GetItems(offset, length, items, ref length).AssertSucceeded();
        if (items.Length > length) Array.Resize(ref items, length);
        return items;
      }
    }

    /// <summary>
    /// Holds one fetched slice and translates absolute child indices into positions in it.
    /// </summary>
    class DebugPropertyInfoListWrapper : PsiFeatures.VisualStudio.SinceVs10.Debugger.IDebugBuiltChildren, IDisposable
    {
      private readonly int hResult;
      private readonly DEBUG_PROPERTY_INFO[] values;
      private readonly int offset;

      public DebugPropertyInfoListWrapper(int hResult, DEBUG_PROPERTY_INFO[] values, int offset)
      {
        this.hResult = hResult;
        this.values = values;
        this.offset = offset;
        // A null array gives Fetched 0.
        Fetched = values?.Length ?? 0;
      }

      /// <summary>
      /// Success needs both a non-negative hr and a non-null array.
      /// </summary>
      public bool IsSucceeded => hResult >= 0 && values is not null;
      public int Fetched { get; }

      /// <summary>
      /// With offset 5, index 7 reads values[2].
      /// </summary>
      public DEBUG_PROPERTY_INFO this[int index] => values[index - offset];

      public DEBUG_PROPERTY_INFO[] ToArray(Range range)
      {
        // From-start indices are shifted by offset, while from-end ones are kept because they
        // resolve against values.Length; with offset 5, the range 6..9 becomes 1..4.
        range = new Range(
          new Index(range.Start.Value - (range.Start.IsFromEnd ? 0 : offset), range.Start.IsFromEnd),
          new Index(range.End.Value - (range.End.IsFromEnd ? 0 : offset), range.End.IsFromEnd));
        var (start, length) = range.GetOffsetAndLength(values.Length);
        return values.Slice(start, length).ToArray();
      }

      public void Dispose()
      {
      }
    }
  }

  [ZoneMarker]
  public class ZoneMarker : IRequire<IVsDebuggerZone>
  { }
}
