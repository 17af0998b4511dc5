using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The result of an auto-popup of the last focused text control. No file of this part names its fields, so
  /// it carries none.
  /// </summary>
  public class AutoPopupResult : IEquatable<AutoPopupResult>, IPrintable
  {
    public static AutoPopupResult Read(SerializationCtx ctx, UnsafeReader reader) => new AutoPopupResult();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, AutoPopupResult value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("AutoPopupResult ()");

    public override string ToString() => "AutoPopupResult ()";

    public bool Equals(AutoPopupResult other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as AutoPopupResult);

    public override int GetHashCode() => 0;
  }
}
