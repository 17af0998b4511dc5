// Stand-in for the platform's invoker of a tree grid's actions on the dispatcher of its thread (the host's grid runs
// them; the views here only hand it on).
using System.Windows.Threading;

namespace JetBrains.UI.Controls.TreeGrid
{
  public class DefaultActionInvocator
  {
    public DefaultActionInvocator(Dispatcher dispatcher)
    {
      Dispatcher = dispatcher;
    }

    public Dispatcher Dispatcher { get; }
  }
}
