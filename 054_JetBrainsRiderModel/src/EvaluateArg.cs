using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request of an evaluation in a debugger execution context. No file of this part names its fields, so
  /// it carries none.
  /// </summary>
  public class EvaluateArg : IEquatable<EvaluateArg>, IPrintable
  {
    public static EvaluateArg Read(SerializationCtx ctx, UnsafeReader reader) => new EvaluateArg();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, EvaluateArg value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("EvaluateArg ()");

    public override string ToString() => "EvaluateArg ()";

    public bool Equals(EvaluateArg other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as EvaluateArg);

    public override int GetHashCode() => 0;
  }
}
