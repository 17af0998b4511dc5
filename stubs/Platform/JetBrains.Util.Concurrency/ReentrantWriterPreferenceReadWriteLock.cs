// Stand-in for the platform's lock of readers and writers that a thread may take again while it holds it, where a
// waiting writer goes before new readers.
namespace JetBrains.Util.Concurrency
{
  public class ReentrantWriterPreferenceReadWriteLock : ReadWriteLock
  {
    /// <summary>The flag (whether waits are logged) is for reading only.</summary>
    public ReentrantWriterPreferenceReadWriteLock(bool logWaits)
    {
    }
  }
}
