namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of typing assists: a submodel of the solution model (member "typingAssistHost"). No file of
  /// this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class RdTypingAssistHost : FieldlessModel<RdTypingAssistHost>
  {
  }
}
