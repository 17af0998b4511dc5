/*
 * Rd shell extension that shares two values over the protocol: a viewable set of command names
 * marked as disabled, and a flag telling whether the current selection was set by structural
 * navigation.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Reflection;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.Alter
{
  [ShellComponent(Instantiation.ContainerAsyncAnyThreadSafe)]
  [RdExt]
  public class AlterState : RdShellExtReflectionBindable
  {
    public AlterState(Lifetime lifetime, RdShell rd)
      : base(lifetime, rd)
    {
    }

    public IViewableSet<string> DisabledCommands { get; }
    public IViewableProperty<bool> SelectionSetByStructuralNavigation { get; }
  }
}
