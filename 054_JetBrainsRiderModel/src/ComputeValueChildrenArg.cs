using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request for the children of a value in the debugger. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class ComputeValueChildrenArg : IEquatable<ComputeValueChildrenArg>, IPrintable
  {
    public static ComputeValueChildrenArg Read(SerializationCtx ctx, UnsafeReader reader) => new ComputeValueChildrenArg();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ComputeValueChildrenArg value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ComputeValueChildrenArg ()");

    public override string ToString() => "ComputeValueChildrenArg ()";

    public bool Equals(ComputeValueChildrenArg other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ComputeValueChildrenArg);

    public override int GetHashCode() => 0;
  }
}
