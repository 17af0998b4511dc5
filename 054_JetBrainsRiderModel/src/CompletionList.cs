using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The advanced items of completion. No file of this part names its fields, so it carries none.
  /// </summary>
  public class CompletionList : IEquatable<CompletionList>, IPrintable
  {
    public static CompletionList Read(SerializationCtx ctx, UnsafeReader reader) => new CompletionList();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, CompletionList value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("CompletionList ()");

    public override string ToString() => "CompletionList ()";

    public bool Equals(CompletionList other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as CompletionList);

    public override int GetHashCode() => 0;
  }
}
