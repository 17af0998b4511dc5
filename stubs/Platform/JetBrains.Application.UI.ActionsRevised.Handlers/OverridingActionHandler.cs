// Stand-in for the platform's handler that overrides the actions it names (of another product, say) at a priority; by
// default it is available and hands execution on.
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;

namespace JetBrains.Application.UI.ActionsRevised.Handlers
{
  public abstract class OverridingActionHandler
  {
    public virtual bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) => true;

    public virtual void Execute(IDataContext context, DelegateExecute nextExecute) => nextExecute?.Invoke();

    /// <summary>The ids of the actions the handler overrides.</summary>
    public abstract string[] ActionIds { get; }

    public abstract ActionHandlerPriority Priority { get; }
  }
}
