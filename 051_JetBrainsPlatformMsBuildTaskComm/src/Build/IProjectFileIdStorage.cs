/*
 * Interface mapping project path strings to sets of integer ids, and ids back to paths.
 */
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build
{
  public interface IProjectFileIdStorage
  {
    IDictionary<string, JetHashSet<int>> RealProjectToAllMap { get; }
    IDictionary<int, string> IdToRealProjectMap { get; }
  }
}
