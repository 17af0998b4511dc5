namespace JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface
{
  /// <summary>
  /// Counts what the user does: the actions run, by id, with a parameter (empty when there is none).
  /// </summary>
  public interface IActivityTracker
  {
    void TrackAction(string actionId, string parameter);
  }
}
