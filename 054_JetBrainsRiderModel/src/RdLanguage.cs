using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The language that a code style setting is for. No file of this part names its fields, so it carries
  /// none.
  /// </summary>
  public class RdLanguage : IEquatable<RdLanguage>, IPrintable
  {
    public static RdLanguage Read(SerializationCtx ctx, UnsafeReader reader) => new RdLanguage();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdLanguage value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdLanguage ()");

    public override string ToString() => "RdLanguage ()";

    public bool Equals(RdLanguage other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdLanguage);

    public override int GetHashCode() => 0;
  }
}
