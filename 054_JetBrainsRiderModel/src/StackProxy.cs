using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A stack of a debugger execution context. No file of this part names its fields, so it carries none.
  /// </summary>
  public class StackProxy : IEquatable<StackProxy>, IPrintable
  {
    public static StackProxy Read(SerializationCtx ctx, UnsafeReader reader) => new StackProxy();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, StackProxy value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("StackProxy ()");

    public override string ToString() => "StackProxy ()";

    public bool Equals(StackProxy other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as StackProxy);

    public override int GetHashCode() => 0;
  }
}
