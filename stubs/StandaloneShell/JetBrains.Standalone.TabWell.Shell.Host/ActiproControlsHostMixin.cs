// Stand-in for the standalone shell's host mixin that readies the docking area's controls (the host's own start, not rebuilt:
// the host only carries it).
using JetBrains.Application.Env;

namespace JetBrains.Standalone.TabWell.Shell.Host
{
  public class ActiproControlsHostMixin : IJetHostMixin
  {
  }
}
