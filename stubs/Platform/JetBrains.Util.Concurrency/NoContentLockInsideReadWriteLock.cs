// Stand-in for the platform's lock of readers and writers under which no lock of the content is taken.
namespace JetBrains.Util.Concurrency
{
  public class NoContentLockInsideReadWriteLock : ReadWriteLock
  {
  }
}
