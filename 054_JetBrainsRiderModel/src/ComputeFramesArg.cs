using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request for the frames of a debugger execution context. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class ComputeFramesArg : IEquatable<ComputeFramesArg>, IPrintable
  {
    public static ComputeFramesArg Read(SerializationCtx ctx, UnsafeReader reader) => new ComputeFramesArg();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ComputeFramesArg value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ComputeFramesArg ()");

    public override string ToString() => "ComputeFramesArg ()";

    public bool Equals(ComputeFramesArg other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ComputeFramesArg);

    public override int GetHashCode() => 0;
  }
}
