// Stand-in for the IDE integration's wrapper of the breakpoints of Visual Studio's automation model: each one, and a new
// one at a place.
using System.Collections.Generic;

namespace JetBrains.VsIntegration.Shell.EnvDte
{
  public interface IEnvDteBreakpoints : IEnumerable<IEnvDteBreakpoint>
  {
    /// <summary>Adds a breakpoint at the function, or at the file's line and column (both from 1).</summary>
    void Add(string function, string file, int line, int column);
  }
}
