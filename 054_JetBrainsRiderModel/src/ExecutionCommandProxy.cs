using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A command (step, resume) that a debugger session is given. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class ExecutionCommandProxy : IEquatable<ExecutionCommandProxy>, IPrintable
  {
    public static ExecutionCommandProxy Read(SerializationCtx ctx, UnsafeReader reader) => new ExecutionCommandProxy();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ExecutionCommandProxy value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ExecutionCommandProxy ()");

    public override string ToString() => "ExecutionCommandProxy ()";

    public bool Equals(ExecutionCommandProxy other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ExecutionCommandProxy);

    public override int GetHashCode() => 0;
  }
}
