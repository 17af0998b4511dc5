// Stand-in for the platform's place where reported exceptions are stored between runs.
using JetBrains.Util;

namespace JetBrains.Application.ExceptionReport
{
  public interface IExceptionStorageLocator
  {
    /// <summary>The folder of the stored exceptions; null when they are not stored.</summary>
    FileSystemPath StorageFolder { get; }
  }
}
