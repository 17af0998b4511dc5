/*
 * Immutable value holding a single flag, PersistSolutionCaches, with value equality, hashing,
 * printing and serialization. Equality requires the same runtime type and the same flag, and Read
 * and Write move the flag as one boolean.
 */
using JetBrains.Annotations;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;
using System;


namespace JetBrains.Rider.Model
{
  public class TestSettings : IEquatable<TestSettings>, IPrintable
  {
      //fields
      public bool PersistSolutionCaches {get; private set;}
      
      //publicct
      public TestSettings(bool persistSolutionCaches)
      {
        PersistSolutionCaches = persistSolutionCaches;
      }
      
      //equals trait
      public override bool Equals(object obj)
      {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // An instance of a derived type never equals a TestSettings, even when it has the same
        // flag.
        if (obj.GetType() != GetType()) return false;
        return Equals((TestSettings) obj);
      }
      
      public bool Equals(TestSettings other)
      {
        if (ReferenceEquals(null, other)) return false;
        if (ReferenceEquals(this, other)) return true;
        return PersistSolutionCaches == other.PersistSolutionCaches;
      }
      
      //hash code trait
      public override int GetHashCode()
      {
        unchecked
        {
          // With one field, the fold reduces to the flag's own hash: 0*397 is 0, and 0 xor h is h,
          // so true gives 1 and false gives 0.
          var hash = 0;
          	hash = (hash * 397) ^ PersistSolutionCaches.GetHashCode();
          return hash;
        }
      }
      //pretty print
      public void Print(PrettyPrinter printer)
      {
        printer.Println("TestSettings (");
        using (printer.IndentCookie())
        {
          printer.Print("persistSolutionCaches = "); PersistSolutionCaches.PrintEx(printer); printer.Println();
        }
        printer.Print(")");
      }
      public override string ToString()
      {
        var printer = new SingleLinePrettyPrinter();
        Print(printer);
        return printer.ToString();
      }
      public static TestSettings Read(SerializationCtx ctx, UnsafeReader reader)
      {
        // Reads exactly one boolean, which is the whole serialized form that Write produces.
        bool persistSolutionCaches = reader.ReadBoolean();
        return new TestSettings(persistSolutionCaches);
      }
      
      public static void Write(SerializationCtx ctx, UnsafeWriter writer, TestSettings value)
      {
        writer.Write(value.PersistSolutionCaches);
      }
  }
}
