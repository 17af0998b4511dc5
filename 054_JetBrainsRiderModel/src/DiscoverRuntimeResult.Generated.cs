/*
 * Holds the outcome of one runtime lookup as an immutable value: an optional RuntimeInfo, an error
 * flag and a non-null message. Write emits a nullness flag, then the RuntimeInfo only when it is
 * present, then the bool, then the string. Read consumes the same sequence, so the two methods
 * must change together. Equality and the hash both cover all three properties.
 */
using System;
using JetBrains.Util.PersistentMap;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.DataFlow;
using JetBrains.Util;
using JetBrains.Annotations;
using JetBrains.Application;



namespace JetBrains.Rider.Model
{
  public class DiscoverRuntimeResult : IEquatable<DiscoverRuntimeResult>, IPrintable
  {
    [CanBeNull] public RuntimeInfo Runtime { get; private set;}
    public bool HasError { get; private set;}
    [NotNull] public string ErrorMessage { get; private set;}
    
    public DiscoverRuntimeResult(
  [CanBeNull] RuntimeInfo runtime, 
  bool hasError, 
  [NotNull] string errorMessage
  )
    {
      // Only the message is checked, so a null Runtime is allowed. Read passes the string it read
      // straight into this constructor.
      if (errorMessage == null) throw new System.ArgumentNullException("errorMessage");
      
      Runtime = runtime;
      HasError = hasError;
      ErrorMessage = errorMessage;
    }
    
    
    public void Print(PrettyPrinter printer)
    {
      printer.Println("DiscoverRuntimeResult (");
      using(printer.IndentCookie())
      {
        printer.Print("runtime = "); Runtime.PrintEx(printer); printer.Println();
        printer.Print("hasError = "); HasError.PrintEx(printer); printer.Println();
        printer.Print("errorMessage = "); ErrorMessage.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public static DiscoverRuntimeResult Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // The flag read first decides whether a RuntimeInfo follows; when it is false, nothing more
      // is consumed for this field.
      RuntimeInfo _runtime = reader.ReadNullness() ? RuntimeInfo.Read(ctx, reader) : null;
      bool _hasError = reader.ReadBoolean();
      string _errorMessage = reader.ReadString();
      return new DiscoverRuntimeResult(_runtime, _hasError, _errorMessage);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DiscoverRuntimeResult value)
    {
      if (writer.WriteNullness(value.Runtime)) RuntimeInfo.Write(ctx, writer, value.Runtime);
      writer.Write(value.HasError);
      writer.Write(value.ErrorMessage);
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The types must match exactly, so an instance of a subclass never equals a plain
      // DiscoverRuntimeResult.
      if (obj.GetType() != GetType()) return false;
      return Equals((DiscoverRuntimeResult) obj);
    }
    
    public bool Equals(DiscoverRuntimeResult other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // object.Equals handles a null Runtime on either side, and string == compares the messages
      // by ordinal value.
      return object.Equals(Runtime, other.Runtime) && HasError == other.HasError && ErrorMessage == other.ErrorMessage;
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        int hash = 0;
        // Each field folds in by multiplying by 397 and then XOR-ing, in unchecked arithmetic so
        // overflow wraps instead of throwing. Example: Runtime null, HasError true and message
        // hash m give ((0*397^0)*397^1)*397^m = 397^m.
        hash = hash * 397 ^ (Runtime != null ? Runtime.GetHashCode() : 0);
        hash = hash * 397 ^ HasError.GetHashCode();
        hash = hash * 397 ^ ErrorMessage.GetHashCode();
        return hash;
      }
    }
    
  }
}
