/*
 * View with a parameterless Initialize step.
 */
namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface
{
  public interface IInitializableFeatureView
  {
    void Initialize();
  }
}
