namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The TODO items: a submodel of the solution model (member "todoModel"). No file of this part names its
  /// members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class TodoModel : FieldlessModel<TodoModel>
  {
  }
}
