using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// An element of the adjust namespaces refactoring. No file of this part names its fields, so it carries
  /// none.
  /// </summary>
  public class AdjustNamespacesModelElement : IEquatable<AdjustNamespacesModelElement>, IPrintable
  {
    public static AdjustNamespacesModelElement Read(SerializationCtx ctx, UnsafeReader reader) => new AdjustNamespacesModelElement();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, AdjustNamespacesModelElement value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("AdjustNamespacesModelElement ()");

    public override string ToString() => "AdjustNamespacesModelElement ()";

    public bool Equals(AdjustNamespacesModelElement other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as AdjustNamespacesModelElement);

    public override int GetHashCode() => 0;
  }
}
