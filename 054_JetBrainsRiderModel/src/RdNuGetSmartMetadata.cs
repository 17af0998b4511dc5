using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The metadata of a NuGet package read from the package feed. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class RdNuGetSmartMetadata : IEquatable<RdNuGetSmartMetadata>, IPrintable
  {
    public static CtxReadDelegate<RdNuGetSmartMetadata> Read = (ctx, reader) => new RdNuGetSmartMetadata();

    public static CtxWriteDelegate<RdNuGetSmartMetadata> Write = (ctx, writer, value) => { };

    public void Print(PrettyPrinter printer) => printer.Print("RdNuGetSmartMetadata ()");

    public override string ToString() => "RdNuGetSmartMetadata ()";

    public bool Equals(RdNuGetSmartMetadata other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdNuGetSmartMetadata);

    public override int GetHashCode() => 0;
  }
}
