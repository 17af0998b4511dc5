// Stand-in for the platform's wait until the project model is loaded, or a project of it is.
using System.Threading;
using System.Threading.Tasks;

namespace JetBrains.ProjectModel.Features
{
  public interface IProjectModelAwaiter
  {
    Task WaitForProjectModel(CancellationToken ct);

    Task WaitForProjectModel(IProject project, CancellationToken ct);
  }
}
