// Stand-in for the platform's bulb menu item's work: an action run when the item is chosen.
using System;

namespace JetBrains.Application.UI.Controls.BulbMenu.Items
{
  public class ExecutableItem
  {
    private readonly Action myAction;

    public ExecutableItem(Action action)
    {
      myAction = action;
    }

    public void Execute() => myAction();
  }
}
