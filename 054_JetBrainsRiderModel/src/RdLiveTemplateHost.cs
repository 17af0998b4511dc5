namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of live templates: a submodel of the solution model (member "liveTemplateHost"). No file of
  /// this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class RdLiveTemplateHost : FieldlessModel<RdLiveTemplateHost>
  {
  }
}
