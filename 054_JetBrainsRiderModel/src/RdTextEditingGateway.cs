namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The gateway of text edits: a submodel of the solution model (member "textEditingGateway"). No file of
  /// this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class RdTextEditingGateway : FieldlessModel<RdTextEditingGateway>
  {
  }
}
