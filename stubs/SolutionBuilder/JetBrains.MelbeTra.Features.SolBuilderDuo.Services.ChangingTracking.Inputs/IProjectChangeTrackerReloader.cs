// Stand-in for the incremental builder's reloader of the tracked changes.
namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services.ChangingTracking.Inputs
{
  public interface IProjectChangeTrackerReloader
  {
    void MarkAllProjectsAsDirty();
  }
}
