namespace JetBrains.Rider.Model.MsBuildLogger
{
  /// <summary>
  /// An event of an MSBuild build. No file of this part names its fields, so it carries none.
  /// </summary>
  public class MsBuildExeBuildEvent : FieldlessValue<MsBuildExeBuildEvent>
  {
  }
}
