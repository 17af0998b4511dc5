// Stand-in for the value tracking engine's presenter of the groups of its tree's nodes (the engine is not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.ValueTracking.Presentation
{
  public interface IValueTrackingNodeGroupPresenter
  {
  }
}
