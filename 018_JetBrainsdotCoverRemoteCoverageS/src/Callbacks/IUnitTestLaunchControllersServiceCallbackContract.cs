/*
 * Extends the packet callback with two calls the server can make on the client during a unit test
 * launch. One fetches, for a run id, a map from group names to collections of element ids. The
 * other writes a message with a severity to a launch's output.
 */
using System.Collections.Generic;
using System.ServiceModel;

using JetBrains.MelbeTra.TaskRunnerFramework;

namespace JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks
{
  /// <summary>
  /// These known types let WCF serialize the concrete list and dictionary types that stand behind
  /// the read-only interfaces in the return type.
  /// </summary>
  [ServiceKnownType(typeof(List<UnitTestPersistentElementId>))]
  [ServiceKnownType(typeof(Dictionary<string, List<UnitTestPersistentElementId>>))]
  [ServiceKnownType(typeof(Dictionary<string, IReadOnlyCollection<UnitTestPersistentElementId>>))]
  public interface IUnitTestLaunchControllersServiceCallbackContract : ITaskRunnerPacketsReceivingServiceCallbackContract
  {
    [OperationContract]
    IReadOnlyDictionary<string, IReadOnlyCollection<UnitTestPersistentElementId>> GetGroupNamesToElementIdsMap(
      string runId);

    [OperationContract]
    void WriteToLaunchOutput(string launchId, string message, LaunchOutputSeverity severity);
  }
}
