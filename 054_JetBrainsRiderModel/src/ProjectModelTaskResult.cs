namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The result of a project model task. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ProjectModelTaskResult : FieldlessValue<ProjectModelTaskResult>
  {
  }
}
