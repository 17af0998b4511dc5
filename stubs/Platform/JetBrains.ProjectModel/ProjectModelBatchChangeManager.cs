// Stand-in for the platform's collector of the changes of a solution's project model in a batch: each change is told
// to the handlers of Changed.
using JetBrains.DataFlow;

namespace JetBrains.ProjectModel
{
  public class ProjectModelBatchChangeManager
  {
    public Signal<ProjectModelChange> Changed { get; } = new Signal<ProjectModelChange>();

    public void OnChange(ProjectModelChange change) => Changed.Fire(change);
  }
}
