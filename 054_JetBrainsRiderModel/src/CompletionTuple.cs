using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The completion session that the last focused text control holds. No file of this part names its fields,
  /// so it carries none.
  /// </summary>
  public class CompletionTuple : IEquatable<CompletionTuple>, IPrintable
  {
    public static CompletionTuple Read(SerializationCtx ctx, UnsafeReader reader) => new CompletionTuple();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, CompletionTuple value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("CompletionTuple ()");

    public override string ToString() => "CompletionTuple ()";

    public bool Equals(CompletionTuple other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as CompletionTuple);

    public override int GetHashCode() => 0;
  }
}
