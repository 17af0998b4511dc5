// Stand-in for the platform's mark of an alter request that runs under the write lock.

namespace JetBrains.Application.Alter
{
  public interface IAlterRequestNeedWriteLockMarker
  {
  }
}
