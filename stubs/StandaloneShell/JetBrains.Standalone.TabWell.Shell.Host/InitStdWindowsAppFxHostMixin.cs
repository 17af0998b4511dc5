// Stand-in for the standalone shell's host mixin that starts WPF's application framework for the shell's windows (the host's own start, not rebuilt:
// the host only carries it).
using JetBrains.Application.Env;

namespace JetBrains.Standalone.TabWell.Shell.Host
{
  public class InitStdWindowsAppFxHostMixin : IJetHostMixin
  {
  }
}
