using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.ExampleModel
{
  /// <summary>
  /// A selection in a text control. No file of this part names its fields, so it carries none.
  /// </summary>
  public class Selection : IEquatable<Selection>, IPrintable
  {
    public static Selection Read(SerializationCtx ctx, UnsafeReader reader) => new Selection();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Selection value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("Selection ()");

    public override string ToString() => "Selection ()";

    public bool Equals(Selection other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as Selection);

    public override int GetHashCode() => 0;
  }
}
