using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The TODO items of one file. No file of this part names its fields, so it carries none.
  /// </summary>
  public class TodoItems : IEquatable<TodoItems>, IPrintable
  {
    public static TodoItems Read(SerializationCtx ctx, UnsafeReader reader) => new TodoItems();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, TodoItems value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("TodoItems ()");

    public override string ToString() => "TodoItems ()";

    public bool Equals(TodoItems other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as TodoItems);

    public override int GetHashCode() => 0;
  }
}
