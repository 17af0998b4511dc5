namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A package source of a NuGet config. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdNuGetPackageSource : FieldlessValue<RdNuGetPackageSource>
  {
  }
}
