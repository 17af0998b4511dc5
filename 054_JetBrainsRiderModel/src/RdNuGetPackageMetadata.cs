using JetBrains.Platform.RdFramework;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The metadata of a NuGet package. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdNuGetPackageMetadata : FieldlessValue<RdNuGetPackageMetadata>
  {
    // A delegate, as its callers hand it to the serializers without naming the type.
    public new static CtxWriteDelegate<RdNuGetPackageMetadata> Write = (ctx, writer, value) => { };
  }
}
