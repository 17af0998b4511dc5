/*
 * ContextPair is a key and timestamp value whose properties are set only by its constructor. It
 * carries read and write delegates for the rd serializers, value equality over both fields and
 * pretty-printing, and ToString is routed through Print.
 */
using System;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.Rider.Model.UiContext
{
  public class ContextPair : IPrintable, IEquatable<ContextPair>
  {
    /// <summary>
    /// Reads the key as an int cast to ContextKey, then reads the timestamp. Write below must emit
    /// the same two ints in the same order.
    /// </summary>
    public static CtxReadDelegate<ContextPair> Read = (ctx, reader) => 
    {
      var key = (ContextKey) reader.ReadInt();
      var timestamp = reader.ReadInt();
      return new ContextPair(key, timestamp);
    }
    ;
    public static CtxWriteDelegate<ContextPair> Write = (ctx, writer, value) => 
    {
      writer.Write((int) value.Key);
      writer.Write(value.Timestamp);
    }
    ;
    
    public ContextKey Key {get; private set;}
    public int Timestamp {get; private set;}
    
    public ContextPair(ContextKey key, int timestamp)
    {
      Key = key;
      Timestamp = timestamp;
    }
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The exact-type check means an instance of a derived type never equals a ContextPair.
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
      // For example, Key Focus (2) and Timestamp 5 give 0 * 31 + 2 = 2, then 2 * 31 + 5 = 67. The
      // unchecked block lets the arithmetic wrap even in a build compiled as checked.
      unchecked
      {
        var hash = 0;
        hash = hash * 31 + (int) Key;
        hash = hash * 31 + (Timestamp.GetHashCode());
        return hash;
      }
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ContextPair (");
      using (printer.IndentCookie())
      {
        printer.Print("key = "); ((ContextKey)Key).PrintEx(printer); printer.Println();
        printer.Print("timestamp = "); Timestamp.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    
    public override string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
}
