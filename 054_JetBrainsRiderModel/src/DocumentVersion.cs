using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The version of a document that highlighters and markup were made for. No file of this part names its
  /// fields, so it carries none.
  /// </summary>
  public class DocumentVersion : IEquatable<DocumentVersion>, IPrintable
  {
    public static DocumentVersion Read(SerializationCtx ctx, UnsafeReader reader) => new DocumentVersion();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DocumentVersion value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("DocumentVersion ()");

    public override string ToString() => "DocumentVersion ()";

    public bool Equals(DocumentVersion other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as DocumentVersion);

    public override int GetHashCode() => 0;
  }
}
