using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The frames of a debugger execution context. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ComputeFramesResult : IEquatable<ComputeFramesResult>, IPrintable
  {
    public static ComputeFramesResult Read(SerializationCtx ctx, UnsafeReader reader) => new ComputeFramesResult();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ComputeFramesResult value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ComputeFramesResult ()");

    public override string ToString() => "ComputeFramesResult ()";

    public bool Equals(ComputeFramesResult other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ComputeFramesResult);

    public override int GetHashCode() => 0;
  }
}
