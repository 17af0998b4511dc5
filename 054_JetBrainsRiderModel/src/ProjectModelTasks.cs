namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The tasks run on the project model: a submodel of the solution model (member "projectModelTasks"). No
  /// file of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class ProjectModelTasks : FieldlessModel<ProjectModelTasks>
  {
  }
}
