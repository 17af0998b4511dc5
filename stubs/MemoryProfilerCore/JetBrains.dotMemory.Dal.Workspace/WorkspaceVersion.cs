// Stand-in for the memory profiler's version of the workspace format, which a reader checks before it reads a
// workspace.
using System;
using JetBrains.dotMemory.Dal.Interface.Workspace;

namespace JetBrains.dotMemory.Dal.Workspace
{
  public static class WorkspaceVersion
  {
    /// <summary>The format that this stand-in writes and reads.</summary>
    public const int Current = 1;

    public static void ThrowIfNotCompatible(IWorkspaceIndex index)
    {
      if (index.Version != Current)
        throw new InvalidOperationException($"Workspace format {index.Version} is not supported; expected {Current}.");
    }
  }
}
