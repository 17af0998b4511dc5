// Stand-in for the platform's key-value database of caches: its status as the database reports it, and whether it is
// deleted when it closes.
using JetBrains.DataFlow;

namespace JetBrains.Application.PersistentMap
{
  public interface IKeyValueDb
  {
    /// <summary>Fires each new status of the database.</summary>
    ISignal<KeyValueDbStatus> Status { get; }

    /// <summary>When set, the database's files are deleted when it closes.</summary>
    bool RemoveOnClose { get; set; }
  }
}
