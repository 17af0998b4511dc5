/*
 * Holds a context key and an integer timestamp together as one immutable value that is compared by
 * value. Read and Write must keep the same wire order: the key first, as the Int32 underlying the
 * enum, and then the timestamp. Changing the order in only one of them shifts every later field in
 * the stream. Equality and hashing both use both fields, so two pairs built from the same key and
 * timestamp are equal and hash alike.
 */
#pragma warning disable 108
using System;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;
namespace JetBrains.Rider.Model
{
  public class ContextPair : IEquatable<ContextPair>, IPrintable
  {
    public ContextKey Key { get; private set; }
    public int Timestamp { get; private set; }
    public ContextPair(ContextKey key, int timestamp)
    {
      Key = key;
      Timestamp = timestamp;
    }
    
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ContextPair (");
      using(printer.IndentCookie()) {
        printer.Print("key = "); Key.PrintEx(printer); printer.Println();
        printer.Print("timestamp = "); Timestamp.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static ContextPair Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // The enum travels as its underlying int, so an incoming number with no named ContextKey
      // member still casts without error.
      var key = (ContextKey)reader.ReadInt32();
      var timestamp = reader.ReadInt();
      return new ContextPair(key, timestamp);
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ContextPair value)
    {
      writer.Write((int)value.Key);
      writer.Write(value.Timestamp);
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The exact type must match, so an instance of a derived type never equals a plain
      // ContextPair.
      if (obj.GetType() != GetType()) return false;
      return Equals((ContextPair) obj);
    }
    
    public bool Equals(ContextPair other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return Key == other.Key && Timestamp == other.Timestamp;
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        int hash = 0;
        // Worked example with Key = 2 and Timestamp = 5: 0*397^2 gives 2, then 2*397 = 794 and
        // 794^5 gives 799, because an int hashes to itself.
        hash = hash * 397 ^ (int) Key;
        hash = hash * 397 ^ Timestamp.GetHashCode();
        return hash;
      }
    }
  }
}
