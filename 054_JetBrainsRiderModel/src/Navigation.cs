using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A navigation that the solution model's signal "navigate" carries. No file of this part names its fields,
  /// so it carries none.
  /// </summary>
  public class Navigation : IEquatable<Navigation>, IPrintable
  {
    public static Navigation Read(SerializationCtx ctx, UnsafeReader reader) => new Navigation();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Navigation value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("Navigation ()");

    public override string ToString() => "Navigation ()";

    public bool Equals(Navigation other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as Navigation);

    public override int GetHashCode() => 0;
  }
}
