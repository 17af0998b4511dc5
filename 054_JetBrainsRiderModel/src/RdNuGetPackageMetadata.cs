using JetBrains.Platform.RdFramework;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The metadata of a NuGet package. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdNuGetPackageMetadata : FieldlessValue<RdNuGetPackageMetadata>
  {
    public new static CtxReadDelegate<RdNuGetPackageMetadata> Read = (ctx, reader) => new RdNuGetPackageMetadata();

    public new static CtxWriteDelegate<RdNuGetPackageMetadata> Write = (ctx, writer, value) => { };
  }
}
