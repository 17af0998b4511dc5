/*
 * Accepts SnapshotInfo objects; TestScope resolves this contract to its Evaluator.
 */
namespace JetBrains.dotMemoryUnit.Server
{
  public interface ISnapshotConsumer
  {
    void AddSnapshot(SnapshotInfo snapshotInfo);
  }
}
