using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A file template. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdFileTemplate : IEquatable<RdFileTemplate>, IPrintable
  {
    public static RdFileTemplate Read(SerializationCtx ctx, UnsafeReader reader) => new RdFileTemplate();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdFileTemplate value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdFileTemplate ()");

    public override string ToString() => "RdFileTemplate ()";

    public bool Equals(RdFileTemplate other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdFileTemplate);

    public override int GetHashCode() => 0;
  }
}
