using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The targets that a find usages session looks for. No file of this part names its fields, so it carries
  /// none.
  /// </summary>
  public class RdUsageTargetList : IEquatable<RdUsageTargetList>, IPrintable
  {
    public static RdUsageTargetList Read(SerializationCtx ctx, UnsafeReader reader) => new RdUsageTargetList();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdUsageTargetList value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdUsageTargetList ()");

    public override string ToString() => "RdUsageTargetList ()";

    public bool Equals(RdUsageTargetList other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdUsageTargetList);

    public override int GetHashCode() => 0;
  }
}
