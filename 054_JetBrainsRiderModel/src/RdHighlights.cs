using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The highlights of the usages that find usages found. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class RdHighlights : IEquatable<RdHighlights>, IPrintable
  {
    public static RdHighlights Read(SerializationCtx ctx, UnsafeReader reader) => new RdHighlights();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdHighlights value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdHighlights ()");

    public override string ToString() => "RdHighlights ()";

    public bool Equals(RdHighlights other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdHighlights);

    public override int GetHashCode() => 0;
  }
}
