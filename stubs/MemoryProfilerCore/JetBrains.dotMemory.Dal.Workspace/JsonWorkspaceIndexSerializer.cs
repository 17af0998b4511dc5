// Stand-in for the memory profiler's reader and writer of workspace.json: the index as JSON, through the framework's
// data contract serializer.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Dal.Interface.Workspace;

namespace JetBrains.dotMemory.Dal.Workspace
{
  public sealed class JsonWorkspaceIndexSerializer
  {
    private readonly DataContractJsonSerializer mySerializer = new DataContractJsonSerializer(typeof(IndexData));

    public void Serialize(IWorkspaceIndex index, Stream stream)
    {
      mySerializer.WriteObject(stream, new IndexData
      {
        Name = index.Name,
        Version = index.Version,
        Sessions = index.Sessions.Select(session => new SessionData
        {
          Id = session.Id.Guid.ToString(),
          ProcessName = session.ProcessName,
          ProcessId = session.ProcessId,
          StreamingStoragePath = session.StreamingStoragePath,
          Snapshots = session.Snapshots.Select(snapshot => new SnapshotData {Id = snapshot.Id.Guid.ToString(), Index = snapshot.Index, Name = snapshot.Name}).ToArray()
        }).ToArray()
      });
    }

    public IWorkspaceIndex DeserializeIndex(Stream stream)
    {
      var data = (IndexData) mySerializer.ReadObject(stream);
      var sessions = (data.Sessions ?? new SessionData[0]).Select(sessionData =>
      {
        var session = new JsonWsProfilingSession(new ProfilingSessionId(Guid.Parse(sessionData.Id)), sessionData.ProcessName, sessionData.ProcessId, sessionData.StreamingStoragePath);
        foreach (var snapshotData in sessionData.Snapshots ?? new SnapshotData[0])
          session.AddSnapshot(new JsonWsSnapshot(new SnapshotId(Guid.Parse(snapshotData.Id)), snapshotData.Index) {Name = snapshotData.Name});
        return session;
      });
      return new JsonWorkspaceIndex(data.Name, sessions, data.Version);
    }

    [DataContract]
    private sealed class IndexData
    {
      [DataMember] public string Name;
      [DataMember] public int Version;
      [DataMember] public SessionData[] Sessions;
    }

    [DataContract]
    private sealed class SessionData
    {
      [DataMember] public string Id;
      [DataMember] public string ProcessName;
      [DataMember] public int ProcessId;
      [DataMember] public string StreamingStoragePath;
      [DataMember] public SnapshotData[] Snapshots;
    }

    [DataContract]
    private sealed class SnapshotData
    {
      [DataMember] public string Id;
      [DataMember] public int Index;
      [DataMember] public string Name;
    }
  }
}
