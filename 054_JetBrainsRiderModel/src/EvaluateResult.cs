using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The result of an evaluation in a debugger execution context. No file of this part names its fields, so
  /// it carries none.
  /// </summary>
  public class EvaluateResult : IEquatable<EvaluateResult>, IPrintable
  {
    public static EvaluateResult Read(SerializationCtx ctx, UnsafeReader reader) => new EvaluateResult();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, EvaluateResult value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("EvaluateResult ()");

    public override string ToString() => "EvaluateResult ()";

    public bool Equals(EvaluateResult other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as EvaluateResult);

    public override int GetHashCode() => 0;
  }
}
