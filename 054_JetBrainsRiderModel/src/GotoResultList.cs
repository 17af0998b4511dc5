using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The results of a goto search. No file of this part names its fields, so it carries none.
  /// </summary>
  public class GotoResultList : IEquatable<GotoResultList>, IPrintable
  {
    public static GotoResultList Read(SerializationCtx ctx, UnsafeReader reader) => new GotoResultList();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, GotoResultList value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("GotoResultList ()");

    public override string ToString() => "GotoResultList ()";

    public bool Equals(GotoResultList other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as GotoResultList);

    public override int GetHashCode() => 0;
  }
}
