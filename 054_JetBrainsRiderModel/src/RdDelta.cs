using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// One change of the file system in a delta batch: the kind of change (the enum that the file system model
  /// registers with it).
  /// </summary>
  public class RdDelta : IEquatable<RdDelta>, IPrintable
  {
    public RdDelta(RdDeltaType type)
    {
      Type = type;
    }

    public RdDeltaType Type { get; private set; }

    public static RdDelta Read(SerializationCtx ctx, UnsafeReader reader) => new RdDelta((RdDeltaType) reader.ReadInt());

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdDelta value) => writer.Write((int) value.Type);

    public void Print(PrettyPrinter printer)
    {
      printer.Println("RdDelta (");
      using (printer.IndentCookie())
      {
        printer.Print("type = "); Type.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }

    public bool Equals(RdDelta other) => !ReferenceEquals(other, null) && Type == other.Type;

    public override bool Equals(object obj) => Equals(obj as RdDelta);

    public override int GetHashCode() => (int) Type;
  }
}
