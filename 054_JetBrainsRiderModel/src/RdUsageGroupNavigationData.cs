using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Where a group of usages navigates to. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdUsageGroupNavigationData : IEquatable<RdUsageGroupNavigationData>, IPrintable
  {
    public static RdUsageGroupNavigationData Read(SerializationCtx ctx, UnsafeReader reader) => new RdUsageGroupNavigationData();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdUsageGroupNavigationData value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdUsageGroupNavigationData ()");

    public override string ToString() => "RdUsageGroupNavigationData ()";

    public bool Equals(RdUsageGroupNavigationData other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdUsageGroupNavigationData);

    public override int GetHashCode() => 0;
  }
}
