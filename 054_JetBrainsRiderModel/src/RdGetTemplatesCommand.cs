using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request for the file templates. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdGetTemplatesCommand : IEquatable<RdGetTemplatesCommand>, IPrintable
  {
    public static RdGetTemplatesCommand Read(SerializationCtx ctx, UnsafeReader reader) => new RdGetTemplatesCommand();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdGetTemplatesCommand value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdGetTemplatesCommand ()");

    public override string ToString() => "RdGetTemplatesCommand ()";

    public bool Equals(RdGetTemplatesCommand other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdGetTemplatesCommand);

    public override int GetHashCode() => 0;
  }
}
