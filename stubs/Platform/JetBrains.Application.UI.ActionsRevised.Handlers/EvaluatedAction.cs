// Stand-in for the platform's action evaluated in a data context: its handler's update gave its text, icon and whether
// it is available; executing it runs the handler there when it is.
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.ActionsRevised.Handlers
{
  public class EvaluatedAction
  {
    private readonly object myHandler;
    private readonly IDataContext myContext;

    public EvaluatedAction(object handler, IDataContext context)
    {
      myHandler = handler;
      myContext = context;
      var presentation = handler is ICheckableAction ? new CheckedActionPresentation() : new ActionPresentation();
      switch (handler)
      {
        case IExecutableAction executable:
          IsAvailable = executable.Update(context, presentation, () => false);
          break;
        case ICheckableAction checkable:
          IsAvailable = checkable.Update(context, (CheckedActionPresentation) presentation);
          break;
      }
      Text = presentation.Text;
      Icon = presentation.Image;
    }

    public string Text { get; }

    public IconId Icon { get; }

    public bool IsAvailable { get; }

    /// <summary>Runs the handler when the action is available; false when it isn't.</summary>
    public bool Execute()
    {
      if (!IsAvailable)
        return false;
      switch (myHandler)
      {
        case IExecutableAction executable:
          executable.Execute(myContext, () => { });
          return true;
        case ICheckableAction checkable:
          checkable.Execute(myContext);
          return true;
        default:
          throw new InvalidOperationException($"{myHandler} is not an action that runs");
      }
    }
  }
}
