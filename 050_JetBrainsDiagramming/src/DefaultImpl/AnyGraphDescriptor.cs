/*
 * Binds a graph wrapper to the base diagram descriptor, handing it the action bar manager's action
 * manager together with the lifetime definition and shell locks.
 */
using JetBrains.DataFlow;
using JetBrains.Application;

namespace JetBrains.Diagramming.DefaultImpl
{
  public class AnyGraphDescriptor : DiagramDescriptorBase
  {
    public AnyGraphDescriptor(LifetimeDefinition definition, AnyGraphWrapper wrapper, IActionBarManager actionBarManager, IShellLocks shellLocks)
      : base(wrapper, actionBarManager.ActionManager, definition, actionBarManager, shellLocks)
    {
    }
  }
}
