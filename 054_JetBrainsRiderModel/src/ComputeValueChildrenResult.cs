using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The children of a value in the debugger. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ComputeValueChildrenResult : IEquatable<ComputeValueChildrenResult>, IPrintable
  {
    public static ComputeValueChildrenResult Read(SerializationCtx ctx, UnsafeReader reader) => new ComputeValueChildrenResult();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ComputeValueChildrenResult value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ComputeValueChildrenResult ()");

    public override string ToString() => "ComputeValueChildrenResult ()";

    public bool Equals(ComputeValueChildrenResult other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ComputeValueChildrenResult);

    public override int GetHashCode() => 0;
  }
}
