// Stand-in for the IDE's UI application (a host, not rebuilt): the shell's locks that its windows work under.
using JetBrains.Application.Threading;

namespace JetBrains.Application.UI.Components
{
  public interface IUIApplication
  {
    IShellLocks ShellLocks { get; }
  }
}
