using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A process that the debugger can attach to. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ProcessInfo : IEquatable<ProcessInfo>, IPrintable
  {
    public static ProcessInfo Read(SerializationCtx ctx, UnsafeReader reader) => new ProcessInfo();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ProcessInfo value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ProcessInfo ()");

    public override string ToString() => "ProcessInfo ()";

    public bool Equals(ProcessInfo other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ProcessInfo);

    public override int GetHashCode() => 0;
  }
}
