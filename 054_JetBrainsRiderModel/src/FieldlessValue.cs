using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A value of the protocol whose fields no file of this part names, so it carries none: it is read and written as
  /// nothing, printed as its type's name, and equal to any other value of its type.
  /// </summary>
  public abstract class FieldlessValue<T> : IPrintable where T : FieldlessValue<T>, new()
  {
    public static T Read(SerializationCtx ctx, UnsafeReader reader) => new T();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, T value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print(typeof(T).Name + " ()");

    public override bool Equals(object obj) => obj is T;

    public override int GetHashCode() => 0;
  }
}
