/*
 * Binds a graph wrapper to a diagram descriptor. It passes the action bar's own action manager,
 * the lifetime definition and the shell locks to the base.
 */
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;

namespace JetBrains.Diagramming.DefaultImpl
{
  public class AnyGraphDescriptor : DiagramDescriptorBase
  {
    public AnyGraphDescriptor(
      LifetimeDefinition definition,
      AnyGraphWrapper wrapper,
      IActionBarManager actionBarManager,
      IShellLocks shellLocks) : base(wrapper, actionBarManager.ActionManager, definition, actionBarManager, shellLocks)
    {
    }
  }
}
