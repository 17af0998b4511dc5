// Stand-in for the platform's keeper of the exceptions reported while its lifetime lasts, stored where the locator says.
using JetBrains.Lifetimes;

namespace JetBrains.Application.ExceptionReport
{
  public class ExceptionManager
  {
    public ExceptionManager(Lifetime lifetime, IExceptionStorageLocator storageLocator)
    {
      Lifetime = lifetime;
      StorageLocator = storageLocator;
    }

    public Lifetime Lifetime { get; }

    public IExceptionStorageLocator StorageLocator { get; }
  }
}
