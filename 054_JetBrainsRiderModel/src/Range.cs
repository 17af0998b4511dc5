using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A text range of the parameter info context. No file of this part names its fields, so it carries none.
  /// </summary>
  public class Range : IEquatable<Range>, IPrintable
  {
    public static Range Read(SerializationCtx ctx, UnsafeReader reader) => new Range();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Range value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("Range ()");

    public override string ToString() => "Range ()";

    public bool Equals(Range other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as Range);

    public override int GetHashCode() => 0;
  }
}
