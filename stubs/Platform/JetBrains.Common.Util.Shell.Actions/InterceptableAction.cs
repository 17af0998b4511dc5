// Stand-in for the profiler tools' common base of actions whose execution the interceptors of the data context's
// component container are told of first (by priority); the action's own update and execution are its Perform methods.
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Common.Util.Shell.Actions
{
  public abstract class InterceptableAction<TInterceptor> : IExecutableAction where TInterceptor : IActionInterceptor
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      PerformUpdate(context, presentation, nextUpdate);

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var interceptors = context.GetData(DataContextComponentsEx.ComponentContainer)?.GetComponents<TInterceptor>() ?? new TInterceptor[0];
      foreach (var interceptor in interceptors.OrderBy(interceptor => interceptor.Priority))
        interceptor.DoBeforeExecute(GetType());
      PerformExecute(context, nextExecute);
    }

    protected abstract bool PerformUpdate(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate);

    protected abstract void PerformExecute(IDataContext context, DelegateExecute nextExecute);
  }
}
