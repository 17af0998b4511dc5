// Stand-in for the platform's invoker of a tree grid's actions on the dispatcher of its thread (the host's grid runs
// them; the views here only hand it on): an action run now on that thread, else queued to it.
using System.Windows.Threading;

namespace JetBrains.UI.Controls.TreeGrid
{
  public class DefaultActionInvocator : JetBrains.Application.UI.Controls.TreeGrid.IActionInvocator
  {
    public DefaultActionInvocator(Dispatcher dispatcher)
    {
      Dispatcher = dispatcher;
    }

    public Dispatcher Dispatcher { get; }

    /// <summary>Runs the action now on the dispatcher's thread, else queues it there.</summary>
    public void ExecuteOrQueue(System.Action action)
    {
      if (Dispatcher.CheckAccess())
        action();
      else
        Dispatcher.BeginInvoke(action);
    }
  }
}
