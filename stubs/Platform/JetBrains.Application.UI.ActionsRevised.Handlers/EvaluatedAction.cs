// Stand-in for the platform's action evaluated in a data context: its handlers' updates (each handing on to the next)
// gave its text, icon and whether it is available; executing it runs the handlers there, in turn, when it is.
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.ActionsRevised.Handlers
{
  public class EvaluatedAction
  {
    private readonly System.Collections.Generic.IReadOnlyList<object> myHandlers;
    private readonly IDataContext myContext;

    public EvaluatedAction(object handler, IDataContext context) : this(new[] {handler}, context)
    {
    }

    /// <summary>The handlers in the order they run: each one's next update and next execution are those of the one after
    /// it; the last one's next update is unavailable, its next execution does nothing.</summary>
    public EvaluatedAction(System.Collections.Generic.IReadOnlyList<object> handlers, IDataContext context)
    {
      myHandlers = handlers;
      myContext = context;
      var presentation = handlers.Count > 0 && handlers[0] is ICheckableAction ? new CheckedActionPresentation() : new ActionPresentation();
      IsAvailable = Update(0, presentation);
      Text = presentation.Text;
      Icon = presentation.Image;
      IsVisible = presentation.Visible;
      if (presentation is CheckedActionPresentation checkedPresentation)
        CustomPresentation = new JetBrains.Application.UI.ActionSystem.ActionsRevised.Handlers.CheckableCustomPresentation(checkedPresentation.Checked);
    }

    /// <summary>Whether its update left it shown.</summary>
    public bool IsVisible { get; }

    /// <summary>What a checked action's update said of it: whether it is checked; null for other actions.</summary>
    public object CustomPresentation { get; }

    private bool Update(int index, ActionPresentation presentation)
    {
      if (index >= myHandlers.Count)
        return false;
      switch (myHandlers[index])
      {
        case IExecutableAction executable:
          return executable.Update(myContext, presentation, () => Update(index + 1, presentation));
        case ICheckableAction checkable:
          return checkable.Update(myContext, presentation as CheckedActionPresentation ?? new CheckedActionPresentation());
        default:
          return false;
      }
    }

    public string Text { get; }

    public IconId Icon { get; }

    public bool IsAvailable { get; }

    /// <summary>Runs the handler when the action is available; false when it isn't.</summary>
    public bool Execute()
    {
      if (!IsAvailable)
        return false;
      Execute(0);
      return true;
    }

    private void Execute(int index)
    {
      if (index >= myHandlers.Count)
        return;
      switch (myHandlers[index])
      {
        case IExecutableAction executable:
          executable.Execute(myContext, () => Execute(index + 1));
          break;
        case ICheckableAction checkable:
          checkable.Execute(myContext);
          break;
        default:
          throw new InvalidOperationException($"{myHandlers[index]} is not an action that runs");
      }
    }
  }
}
