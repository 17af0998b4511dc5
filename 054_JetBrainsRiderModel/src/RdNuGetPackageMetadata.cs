using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The metadata of a NuGet package. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdNuGetPackageMetadata : IEquatable<RdNuGetPackageMetadata>, IPrintable
  {
    public static CtxReadDelegate<RdNuGetPackageMetadata> Read = (ctx, reader) => new RdNuGetPackageMetadata();

    public static CtxWriteDelegate<RdNuGetPackageMetadata> Write = (ctx, writer, value) => { };

    public void Print(PrettyPrinter printer) => printer.Print("RdNuGetPackageMetadata ()");

    public override string ToString() => "RdNuGetPackageMetadata ()";

    public bool Equals(RdNuGetPackageMetadata other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdNuGetPackageMetadata);

    public override int GetHashCode() => 0;
  }
}
