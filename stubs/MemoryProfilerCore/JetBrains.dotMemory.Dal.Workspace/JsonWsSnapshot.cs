// Stand-in for the memory profiler's entry of a snapshot in the workspace index: its id, order and name.
using JetBrains.dotMemory.Dal.Interface;

namespace JetBrains.dotMemory.Dal.Workspace
{
  public class JsonWsSnapshot
  {
    public JsonWsSnapshot(SnapshotId id, int index)
    {
      Id = id;
      Index = index;
    }

    public SnapshotId Id { get; }

    public int Index { get; }

    public string Name { get; set; }
  }
}
