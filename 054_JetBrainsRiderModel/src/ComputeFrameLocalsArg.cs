using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request for the locals of a frame. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ComputeFrameLocalsArg : IEquatable<ComputeFrameLocalsArg>, IPrintable
  {
    public static ComputeFrameLocalsArg Read(SerializationCtx ctx, UnsafeReader reader) => new ComputeFrameLocalsArg();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ComputeFrameLocalsArg value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ComputeFrameLocalsArg ()");

    public override string ToString() => "ComputeFrameLocalsArg ()";

    public bool Equals(ComputeFrameLocalsArg other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ComputeFrameLocalsArg);

    public override int GetHashCode() => 0;
  }
}
