using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The access type (read, write) of a usage that find usages shows. No file of this part names its fields,
  /// so it carries none.
  /// </summary>
  public class RdUsageAccessType : IEquatable<RdUsageAccessType>, IPrintable
  {
    public static RdUsageAccessType Read(SerializationCtx ctx, UnsafeReader reader) => new RdUsageAccessType();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdUsageAccessType value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdUsageAccessType ()");

    public override string ToString() => "RdUsageAccessType ()";

    public bool Equals(RdUsageAccessType other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdUsageAccessType);

    public override int GetHashCode() => 0;
  }
}
