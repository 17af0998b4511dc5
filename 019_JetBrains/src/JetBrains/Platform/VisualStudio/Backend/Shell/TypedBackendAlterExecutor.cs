/*
 * Base class for executors that each handle one alter request type. IsApplicable matches the exact
 * runtime type, so subclasses of T do not match, and Do casts the request and passes it to the
 * typed abstract Do.
 */
using JetBrains.Application.Alter;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;

namespace JetBrains.Platform.VisualStudio.Backend.Shell
{
  public abstract class TypedBackendAlterExecutor<T> : IBackendAlterExecutor
      where T : IAlterRequest
  {
    bool IBackendAlterExecutor.IsApplicable(IAlterRequest request)
    {
      return request.GetType() == typeof(T);
    }

    void IBackendAlterExecutor.Do(BackendAlter alter, IAlterRequest request)
    {
      Do(alter, (T)request);
    }

    public abstract void Do(BackendAlter alter, T request);
  }
}
