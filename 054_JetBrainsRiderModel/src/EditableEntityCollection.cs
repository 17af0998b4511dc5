namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The editable entities (documents) open in editors: a submodel of the solution model (member "editors").
  /// No file of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class EditableEntityCollection : FieldlessModel<EditableEntityCollection>
  {
  }
}
