using JetBrains.Platform.RdFramework;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The metadata of a NuGet package read from the package feed. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class RdNuGetSmartMetadata : FieldlessValue<RdNuGetSmartMetadata>
  {
    // A delegate, as its callers hand it to the serializers without naming the type.
    public new static CtxWriteDelegate<RdNuGetSmartMetadata> Write = (ctx, writer, value) => { };
  }
}
