/*
 * Holds a debugger expression context taken from a stack frame, parses expression text against it,
 * and releases its COM reference on dispose. Callers get a holder from TryCreateFromStackFrame on
 * the main thread or from CreateFromStackFrameAsync. They then call ParseTextAsync as often as
 * needed and dispose the holder; after that, the context behind Instance has been released.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Interop.WinApi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Interop;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  public class SafeDebugExpressionContextHolder : SafeDisposable
  {
    [NotNull]
    private readonly IDebugExpressionContext2 myExpressionContext2;

    public static bool TryCreateFromStackFrame([NotNull] IDebugStackFrame2 stackFrame2, out SafeDebugExpressionContextHolder debugExpressionContextHolder)
    {
      Shell.Instance.GetComponent<IShellLocks>().AssertMainThread();

      if (((HResults)stackFrame2.GetExpressionContext(out var ctx2)).Failed())
      {
        // A failing HRESULT leaves no context to own, so the out value is null and nothing needs
        // disposing.
        debugExpressionContextHolder = null;
        return false;
      }

      debugExpressionContextHolder = new SafeDebugExpressionContextHolder(ctx2);
      return true;
    }

    [NotNull]
    public static Task<SafeDebugExpressionContextHolder> CreateFromStackFrameAsync([NotNull] IDebugStackFrame2 stackFrame2)
    {
      return TaskUtil.ExecuteWithDefaultScheduler(() =>
      {
        // The bool is dropped, so a failed lookup gives a completed task whose result is null.
        TryCreateFromStackFrame(stackFrame2, out var holder);
        return holder;
      });
    }

    public IDebugExpressionContext2 Instance => myExpressionContext2;

    [NotNull]
    public Task<IDebugExpression2> ParseTextAsync([NotNull] string code, enum_PARSEFLAGS flags, uint nRadix)
    {
      return TaskUtil.ExecuteWithDefaultScheduler(() =>
      {
        // A failing HRESULT, a positive error count and a null expression each count as failure;
        // each logs the parser's message text and yields null.
        if (((HResults)Instance.ParseText(code, flags, nRadix, out var expression, out var error, out var err)).Failed()
            || err > 0 || expression == null)
        {
          Logger.LogError("Unable to compile expression. Parse failed with `{0}`", error);
          return null;
        }
        return expression;
      });
    }

    private SafeDebugExpressionContextHolder([NotNull] IDebugExpressionContext2 expressionContext2) : base(true)
    {
      myExpressionContext2 = expressionContext2;
    }

    /// <summary>
    /// Releases this wrapper's reference to the COM context.
    /// </summary>
    protected override void DisposeUnmanagedResources() => System.Runtime.InteropServices.Marshal.ReleaseComObject(myExpressionContext2);
  }
}
