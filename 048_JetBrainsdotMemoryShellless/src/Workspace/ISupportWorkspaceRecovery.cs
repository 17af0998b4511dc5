using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.dotMemory.Shellless.Workspace
{
  /// <summary>
  /// A workspace builder that leaves recovery markers for workspaces whose building was cut short.
  /// </summary>
  public interface ISupportWorkspaceRecovery
  {
    [NotNull]
    IReadOnlyList<FileSystemPath> GetRecoverables ();
  }
}
