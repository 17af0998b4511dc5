using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// An element of the generate window. No file of this part names its fields, so it carries none.
  /// </summary>
  public class GenerateWindowElementModel : IEquatable<GenerateWindowElementModel>, IPrintable
  {
    public static GenerateWindowElementModel Read(SerializationCtx ctx, UnsafeReader reader) => new GenerateWindowElementModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, GenerateWindowElementModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("GenerateWindowElementModel ()");

    public override string ToString() => "GenerateWindowElementModel ()";

    public bool Equals(GenerateWindowElementModel other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as GenerateWindowElementModel);

    public override int GetHashCode() => 0;
  }
}
