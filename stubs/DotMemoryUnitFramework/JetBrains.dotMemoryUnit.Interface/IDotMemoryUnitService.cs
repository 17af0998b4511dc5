// Stand-in for the memory unit-testing framework's service contract: what the client in the test process asks the
// server for, by the id of the test's process. Queries and results travel serialized.
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace JetBrains.dotMemoryUnit.Interface
{
  [ServiceContract]
  public interface IDotMemoryUnitService
  {
    /// <summary>The server's version, given the client's.</summary>
    [OperationContract]
    Version InitialVersionHandshake(Version frameworkVersion, Version clientVersion);

    [OperationContract]
    void TestStart(int processId);

    [OperationContract]
    void SetDotMemoryUnitSettings(int processId, DotMemoryUnitSettings environment);

    [OperationContract]
    SaveWorkspaceResult TestEnd(int processId);

    /// <summary>The workspace file and its size; null when there is no snapshot to save.</summary>
    [OperationContract]
    KeyValuePair<string, long>? SaveWorkspace(int processId, string directoryPath);

    /// <summary>The id under which the test knows its next snapshot.</summary>
    [OperationContract]
    int GetSnapshot(int processId);

    [OperationContract]
    byte[] EvaluateObjectSet(int processId, byte[] data);

    [OperationContract]
    byte[] EvaluateObjectSetGroupedByType(int processId, byte[] data);

    [OperationContract]
    byte[] EvaluateTraffic(int processId, byte[] data);

    [OperationContract]
    byte[] EvaluateTrafficGroupedByType(int processId, byte[] data);

    [OperationContract]
    void SetTestFailedOnMemoryAssert(int processId);

    [OperationContract]
    void SetTestFailed(int processId);
  }
}
