using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.ExampleModel
{
  /// <summary>
  /// A scalar value of the example model's map. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ScalarPrimer : IEquatable<ScalarPrimer>, IPrintable
  {
    public static ScalarPrimer Read(SerializationCtx ctx, UnsafeReader reader) => new ScalarPrimer();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ScalarPrimer value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ScalarPrimer ()");

    public override string ToString() => "ScalarPrimer ()";

    public bool Equals(ScalarPrimer other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ScalarPrimer);

    public override int GetHashCode() => 0;
  }
}
