/*
 * Declares evaluation of query arrays over object sets and traffic, either flat or grouped by
 * type. It also covers recording test info, saving the workspace, the saving strategy, and mapping
 * a process id to a snapshot id.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.dotMemoryUnit.ByTypeGrouping;
using JetBrains.dotMemoryUnit.Interface;
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server
{
  internal interface IEvaluator
  {
    void SetTestInfo([NotNull]TestInfo testInfo);

    SaveWorkspaceResult SaveIfNeeded();

    KeyValuePair<FileSystemPath, long>? SaveWorkspace(string directoryPath);

    MemoryInfo EvaluateObjectSet(Query[] queries);

    MemoryInfoGroupedByType EvaluateObjectSetGroupedByType(Query[] queries);

    TrafficInfo EvaluateTraffic(Query[] queries);

    TrafficInfoGroupedByType EvaluateTrafficGroupedByType(Query[] queries);

    SavingStrategy TestIsFailed { get; set; }

    int GetUserSideSnaphsotId(int processId);
  }
}
