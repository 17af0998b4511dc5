// Stand-in for the platform's action that shows and activates the tool window of a descriptor, through the tool window
// manager of the context.
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public abstract class ActivateToolWindowActionHandler<TDescriptor> : IExecutableAction where TDescriptor : ToolWindowDescriptor
  {
    public virtual bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) => true;

    public virtual void Execute(IDataContext context, DelegateExecute nextExecute) =>
      context.GetComponent<ToolWindowManager>().Classes.GetItem<TDescriptor>().Show(true);
  }
}
