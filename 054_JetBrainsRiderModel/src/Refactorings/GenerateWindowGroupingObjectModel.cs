using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// A grouping object of the generate window. No file of this part names its fields, so it carries none.
  /// </summary>
  public class GenerateWindowGroupingObjectModel : IEquatable<GenerateWindowGroupingObjectModel>, IPrintable
  {
    public static GenerateWindowGroupingObjectModel Read(SerializationCtx ctx, UnsafeReader reader) => new GenerateWindowGroupingObjectModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, GenerateWindowGroupingObjectModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("GenerateWindowGroupingObjectModel ()");

    public override string ToString() => "GenerateWindowGroupingObjectModel ()";

    public bool Equals(GenerateWindowGroupingObjectModel other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as GenerateWindowGroupingObjectModel);

    public override int GetHashCode() => 0;
  }
}
