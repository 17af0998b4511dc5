// The backend's executor of the alter requests of one kind, which the backend's alter finds for each commit.
using JetBrains.Application.Alter;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;

namespace JetBrains.Platform.VisualStudio.Backend.Shell
{
  public interface IBackendAlterExecutor
  {
    bool IsApplicable(IAlterRequest request);

    void Do(BackendAlter alter, IAlterRequest request);
  }
}
