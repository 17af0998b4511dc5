namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The properties of a project. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ProjectPropertiesModel : FieldlessValue<ProjectPropertiesModel>
  {
  }
}
