using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The properties of an object in the debugger. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ObjectPropertiesProxy : IEquatable<ObjectPropertiesProxy>, IPrintable
  {
    public static ObjectPropertiesProxy Read(SerializationCtx ctx, UnsafeReader reader) => new ObjectPropertiesProxy();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ObjectPropertiesProxy value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ObjectPropertiesProxy ()");

    public override string ToString() => "ObjectPropertiesProxy ()";

    public bool Equals(ObjectPropertiesProxy other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ObjectPropertiesProxy);

    public override int GetHashCode() => 0;
  }
}
