using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// What a goto search session is given. No file of this part names its fields, so it carries none.
  /// </summary>
  public class GotoInput : IEquatable<GotoInput>, IPrintable
  {
    public static GotoInput Read(SerializationCtx ctx, UnsafeReader reader) => new GotoInput();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, GotoInput value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("GotoInput ()");

    public override string ToString() => "GotoInput ()";

    public bool Equals(GotoInput other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as GotoInput);

    public override int GetHashCode() => 0;
  }
}
