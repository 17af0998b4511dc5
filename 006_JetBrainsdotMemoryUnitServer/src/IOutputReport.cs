/*
 * Receives each saved workspace entry as a string paired with a long value.
 */
using System.Collections.Generic;

namespace JetBrains.dotMemoryUnit.Server
{
  public interface IOutputReport
  {
    void AddSavedWorkspace(KeyValuePair<string, long> savedWorkspaceInfo);
  }
}
