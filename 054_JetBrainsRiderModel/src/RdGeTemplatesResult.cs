using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The file templates found. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdGeTemplatesResult : IEquatable<RdGeTemplatesResult>, IPrintable
  {
    public static RdGeTemplatesResult Read(SerializationCtx ctx, UnsafeReader reader) => new RdGeTemplatesResult();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdGeTemplatesResult value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RdGeTemplatesResult ()");

    public override string ToString() => "RdGeTemplatesResult ()";

    public bool Equals(RdGeTemplatesResult other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as RdGeTemplatesResult);

    public override int GetHashCode() => 0;
  }
}
