// Stand-in for the platform's place of reported exceptions that stores none.
using JetBrains.Util;

namespace JetBrains.Application.ExceptionReport
{
  public class NullExceptionStorageLocator : IExceptionStorageLocator
  {
    public FileSystemPath StorageFolder => null;
  }
}
