using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// The result of validating a refactoring page. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ValidationResult : IEquatable<ValidationResult>, IPrintable
  {
    public static ValidationResult Read(SerializationCtx ctx, UnsafeReader reader) => new ValidationResult();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ValidationResult value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("ValidationResult ()");

    public override string ToString() => "ValidationResult ()";

    public bool Equals(ValidationResult other) => !ReferenceEquals(other, null);

    public override bool Equals(object obj) => Equals(obj as ValidationResult);

    public override int GetHashCode() => 0;
  }
}
