/*
 * Immutable value describing a message box: its message text, its caption and a MessageBoxType.
 * The constructor rejects null text, and equality and hashing compare all three fields. Read and
 * Write serialize the fields in a fixed order: two strings, then the type as a 32-bit integer.
 * Print gives a multi-line form, and ToString reuses it through a single-line printer.
 */
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;
using System;


namespace JetBrains.Rider.Model
{
  /// <summary>
  /// <p>A special model used to display <code>MessageBox</code> with required options</p>
  /// </summary>
  public class MessageBoxModel : IEquatable<MessageBoxModel>, IPrintable
  {
      //fields
      [NotNull]
      public string Message {get; private set;}
      [NotNull]
      public string Caption {get; private set;}
      public MessageBoxType Type {get; private set;}
      
      //publicct
      public MessageBoxModel([NotNull] string message, [NotNull] string caption, MessageBoxType type)
      {
        if (message == null) throw new ArgumentNullException("message");
        if (caption == null) throw new ArgumentNullException("caption");
        Message = message;
        Caption = caption;
        Type = type;
      }
      
      //equals trait
      public override bool Equals(object obj)
      {
        // Requires an exact runtime type match, so an instance of a derived type never equals a
        // MessageBoxModel, even when its fields are equal.
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((MessageBoxModel) obj);
      }
      
      public bool Equals(MessageBoxModel other)
      {
        if (ReferenceEquals(null, other)) return false;
        if (ReferenceEquals(this, other)) return true;
        // String == is ordinal and case-sensitive, so captions that differ only in case are not
        // equal.
        return Message == other.Message && Caption == other.Caption && Type == other.Type;
      }
      
      //hash code trait
      public override int GetHashCode()
      {
        unchecked
        {
          // Folds the fields in order with the multiplier 397, and unchecked lets the products
          // wrap. Example: since hash starts at 0, after Message it is Message's hash h1. It then
          // becomes (h1*397)^captionHash, and finally that value times 397, xor the type's integer
          // value.
          var hash = 0;
          	hash = (hash * 397) ^ Message.GetHashCode();
          	hash = (hash * 397) ^ Caption.GetHashCode();
          	hash = (hash * 397) ^ (int) Type;
          return hash;
        }
      }
      //pretty print
      public void Print(PrettyPrinter printer)
      {
        printer.Println("MessageBoxModel (");
        using (printer.IndentCookie())
        {
          printer.Print("message = "); Message.PrintEx(printer); printer.Println();
          printer.Print("caption = "); Caption.PrintEx(printer); printer.Println();
          printer.Print("type = "); Type.PrintEx(printer); printer.Println();
        }
        printer.Print(")");
      }
      public override string ToString()
      {
        var printer = new SingleLinePrettyPrinter();
        Print(printer);
        return printer.ToString();
      }
      public static MessageBoxModel Read(SerializationCtx ctx, UnsafeReader reader)
      {
        string message = reader.ReadString();
        string caption = reader.ReadString();
        // The integer is cast with no range check, so any Int32 becomes a MessageBoxType value,
        // whether it is a defined member or not.
        MessageBoxType type = (MessageBoxType)reader.ReadInt32();
        return new MessageBoxModel(message, caption, type);
      }
      
      public static void Write(SerializationCtx ctx, UnsafeWriter writer, MessageBoxModel value)
      {
        writer.Write(value.Message);
        writer.Write(value.Caption);
        // The cast to Int32 mirrors the ReadInt32 in Read, keeping both sides at four bytes for
        // the type.
        writer.Write((Int32)value.Type);
      }
  }
}
