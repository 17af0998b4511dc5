using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The locals of a frame. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ComputeFrameLocalsResult : IEquatable<ComputeFrameLocalsResult>, IPrintable
  {
    public static ComputeFrameLocalsResult Read(SerializationCtx ctx, UnsafeReader reader) => new ComputeFrameLocalsResult();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ComputeFrameLocalsResult value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ComputeFrameLocalsResult ()");

    public override string ToString() => "ComputeFrameLocalsResult ()";

    public bool Equals(ComputeFrameLocalsResult other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ComputeFrameLocalsResult);

    public override int GetHashCode() => 0;
  }
}
