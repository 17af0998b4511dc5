using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A package source of a NuGet config. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdNuGetPackageSource : IEquatable<RdNuGetPackageSource>, IPrintable
  {
    public static RdNuGetPackageSource Read(SerializationCtx ctx, UnsafeReader reader) => new RdNuGetPackageSource();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdNuGetPackageSource value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdNuGetPackageSource ()");

    public override string ToString() => "RdNuGetPackageSource ()";

    public bool Equals(RdNuGetPackageSource other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdNuGetPackageSource);

    public override int GetHashCode() => 0;
  }
}
