// Stand-in for the platform's states of a key-value database of caches.
namespace JetBrains.Application.PersistentMap
{
  public enum KeyValueDbStatus
  {
    Opened,
    CacheIntegrityCheckFailed
  }
}
