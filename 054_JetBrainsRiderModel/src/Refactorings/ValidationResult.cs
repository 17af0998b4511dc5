using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// The result of validating a refactoring page's value: its state and the message that tells why (064's name field
  /// shows them).
  /// </summary>
  public class ValidationResult : IEquatable<ValidationResult>, IPrintable
  {
    public ValidationResult()
    {
    }

    public ValidationResult(ValidationStates state, string resultMessage)
    {
      State = state;
      ResultMessage = resultMessage;
    }

    public ValidationStates State { get; }

    public string ResultMessage { get; }

    public static ValidationResult Read(SerializationCtx ctx, UnsafeReader reader) =>
      new ValidationResult(Serializers.ReadEnum<ValidationStates>(ctx, reader), Serializers.ReadString(ctx, reader));

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ValidationResult value)
    {
      Serializers.WriteEnum(ctx, writer, value.State);
      Serializers.WriteString(ctx, writer, value.ResultMessage);
    }

    public void Print(PrettyPrinter printer) => printer.Print("ValidationResult (" + State + ": " + ResultMessage + ")");

    public override string ToString() => "ValidationResult (" + State + ": " + ResultMessage + ")";

    public bool Equals(ValidationResult other) => !ReferenceEquals(other, null) && other.State == State && other.ResultMessage == ResultMessage;

    public override bool Equals(object obj) => Equals(obj as ValidationResult);

    public override int GetHashCode() => (int) State;
  }
}
