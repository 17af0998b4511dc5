using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.ExampleModel
{
  /// <summary>
  /// A bindable value of the example model. No file of this part names its members, so it is bound with its
  /// owner and carries nothing of its own.
  /// </summary>
  public class Foo : RdBindableBase
  {
    public static Foo Read(SerializationCtx ctx, UnsafeReader reader) => new Foo();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, Foo value)
    {
    }
  }
}
