using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The id of a text control, which editor models and data keys carry. No file of this part names its
  /// fields, so it carries none.
  /// </summary>
  public class TextControlId : IEquatable<TextControlId>, IPrintable
  {
    public static TextControlId Read(SerializationCtx ctx, UnsafeReader reader) => new TextControlId();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, TextControlId value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("TextControlId ()");

    public override string ToString() => "TextControlId ()";

    public bool Equals(TextControlId other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as TextControlId);

    public override int GetHashCode() => 0;
  }
}
