namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The projects that can be run: a submodel of the solution model (member "runnableProjectsModel"). No file
  /// of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class RunnableProjectsModel : FieldlessModel<RunnableProjectsModel>
  {
  }
}
