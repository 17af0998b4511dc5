using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The id of a breakpoint: the key of a debugger session's breakpoints. No file of this part names its
  /// fields, so it carries none.
  /// </summary>
  public class BreakpointId : IEquatable<BreakpointId>, IPrintable
  {
    public static BreakpointId Read(SerializationCtx ctx, UnsafeReader reader) => new BreakpointId();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, BreakpointId value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("BreakpointId ()");

    public override string ToString() => "BreakpointId ()";

    public bool Equals(BreakpointId other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as BreakpointId);

    public override int GetHashCode() => 0;
  }
}
