// Stand-in for the platform's invoker of a tree grid's actions: an action run now on the UI thread, or queued to it.
using System;

namespace JetBrains.Application.UI.Controls.TreeGrid
{
  public interface IActionInvocator
  {
    void ExecuteOrQueue(Action action);
  }
}
