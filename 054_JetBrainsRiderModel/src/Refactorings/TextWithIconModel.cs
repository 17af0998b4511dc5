using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// A text with an icon in a refactoring dialog. No file of this part names its fields, so it carries none.
  /// </summary>
  public class TextWithIconModel : IEquatable<TextWithIconModel>, IPrintable
  {
    public static TextWithIconModel Read(SerializationCtx ctx, UnsafeReader reader) => new TextWithIconModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, TextWithIconModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("TextWithIconModel ()");

    public override string ToString() => "TextWithIconModel ()";

    public bool Equals(TextWithIconModel other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as TextWithIconModel);

    public override int GetHashCode() => 0;
  }
}
