using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A click on a gutter mark that asks to run something. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class RdGutterExecutionRequest : IEquatable<RdGutterExecutionRequest>, IPrintable
  {
    public static RdGutterExecutionRequest Read(SerializationCtx ctx, UnsafeReader reader) => new RdGutterExecutionRequest();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdGutterExecutionRequest value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdGutterExecutionRequest ()");

    public override string ToString() => "RdGutterExecutionRequest ()";

    public bool Equals(RdGutterExecutionRequest other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdGutterExecutionRequest);

    public override int GetHashCode() => 0;
  }
}
