using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The id of an editable entity (a document), which writability requests carry. No file of this part names
  /// its fields, so it carries none.
  /// </summary>
  public class EditableEntityId : IEquatable<EditableEntityId>, IPrintable
  {
    public static EditableEntityId Read(SerializationCtx ctx, UnsafeReader reader) => new EditableEntityId();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, EditableEntityId value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("EditableEntityId ()");

    public override string ToString() => "EditableEntityId ()";

    public bool Equals(EditableEntityId other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as EditableEntityId);

    public override int GetHashCode() => 0;
  }
}
