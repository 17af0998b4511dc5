// Stand-in for the platform's default wait for the project model, which a host's own awaiter hides.
using System.Threading;
using System.Threading.Tasks;

namespace JetBrains.ProjectModel.Features
{
  public class DefaultProjectModelAwaiter : IProjectModelAwaiter
  {
    public Task WaitForProjectModel(CancellationToken ct) => Task.CompletedTask;

    public Task WaitForProjectModel(IProject project, CancellationToken ct) => Task.CompletedTask;
  }
}
