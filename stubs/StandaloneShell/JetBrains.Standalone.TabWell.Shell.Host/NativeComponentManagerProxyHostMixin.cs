// Stand-in for the standalone shell's host mixin that joins the shell's message loop to the system's component manager (the host's own start, not rebuilt:
// the host only carries it).
using JetBrains.Application.Env;

namespace JetBrains.Standalone.TabWell.Shell.Host
{
  public class NativeComponentManagerProxyHostMixin : IJetHostMixin
  {
  }
}
