namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of the projects' property pages: a submodel of the solution model (member
  /// "projectPropertiesHostModel"). No file of this part names its members, so it is bound with the solution
  /// and carries nothing of its own.
  /// </summary>
  public class ProjectPropertiesHostModel : FieldlessModel<ProjectPropertiesHostModel>
  {
  }
}
