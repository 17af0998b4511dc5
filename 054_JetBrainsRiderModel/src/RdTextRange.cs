using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A text range of a hyperlink highlighting. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdTextRange : IEquatable<RdTextRange>, IPrintable
  {
    public static RdTextRange Read(SerializationCtx ctx, UnsafeReader reader) => new RdTextRange();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdTextRange value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdTextRange ()");

    public override string ToString() => "RdTextRange ()";

    public bool Equals(RdTextRange other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdTextRange);

    public override int GetHashCode() => 0;
  }
}
