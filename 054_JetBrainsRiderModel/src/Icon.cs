using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// An icon that the model's views show. No file of this part names its fields, so it carries none.
  /// </summary>
  public class Icon : IEquatable<Icon>, IPrintable
  {
    public static Icon Read(SerializationCtx ctx, UnsafeReader reader) => new Icon();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Icon value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("Icon ()");

    public override string ToString() => "Icon ()";

    public bool Equals(Icon other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as Icon);

    public override int GetHashCode() => 0;
  }
}
