using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A group that a usage of find usages falls in. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdUsageGroup : IEquatable<RdUsageGroup>, IPrintable
  {
    public static RdUsageGroup Read(SerializationCtx ctx, UnsafeReader reader) => new RdUsageGroup();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdUsageGroup value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdUsageGroup ()");

    public override string ToString() => "RdUsageGroup ()";

    public bool Equals(RdUsageGroup other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdUsageGroup);

    public override int GetHashCode() => 0;
  }
}
