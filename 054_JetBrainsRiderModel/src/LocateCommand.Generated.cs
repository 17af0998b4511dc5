/*
 * Wraps a single location string as an immutable value that can be serialized, printed and
 * compared by value. Write emits just the string and Read rebuilds an instance from it. Equality
 * and hashing depend only on Location, so two commands with the same string count as the same key
 * in hashed collections.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Rider.Model;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.RdFramework;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;


namespace JetBrains.Rider.Model
{
  public class LocateCommand : IEquatable<LocateCommand>, IPrintable
  {
    [NotNull] public string Location { get; private set; }
    public LocateCommand([NotNull] string location)
    {
      // A null location is rejected so that Equals and GetHashCode can use Location directly.
      if (location == null) throw new System.ArgumentNullException("location");
      
      Location = location;
    }
    public void Print(PrettyPrinter printer)
    {
      printer.Println("LocateCommand (");
      using (printer.IndentCookie())
      {
        printer.Print("location = "); Location.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public static LocateCommand Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var location = reader.ReadString();
      var res = new LocateCommand(location);
      return res;
    }

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, LocateCommand value)
    {
      writer.Write(value.Location);
    }
    
    
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // An exact type check, so an instance of a subclass never equals an instance of this class.
      if (obj.GetType() != GetType()) return false;
      return Equals((LocateCommand) obj);
    }

    public bool Equals(LocateCommand other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Uses ordinal string equality, so paths that differ only in case or separator are different
      // commands.
      return Location == other.Location;
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 0;
        // With a starting value of 0, 0*397 ^ h is just h, so the result equals Location's own
        // hash.
        hashCode = (hashCode*397) ^ Location.GetHashCode();
        return hashCode;
      }
    }
  }
}
