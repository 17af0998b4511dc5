/*
 * Defines ScalarExample, a value type holding one int, with value equality and a wire format
 * consisting of that single int.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

// MelbeTra disable RedundantNameQualifier
// MelbeTra disable InconsistentNaming
// MelbeTra disable CheckNamespace
// MelbeTra disable UnusedParameter.Local

namespace JetBrains.Rider.Model.ExampleModel
{
  public class ScalarExample : IEquatable<ScalarExample>, IPrintable
  {
    //fields
    public int Intfield { get; private set; }
    
    //primary constructor
    public ScalarExample(int intfield)
    {
      Intfield = intfield;
      
    }
    
    //pretty-print
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ScalarExample (");
      using (printer.IndentCookie())
      {
        printer.Print("intfield = "); Intfield.PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    override public string ToString()
    {
      var printer = new SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    //marshaller
    public static ScalarExample Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // Read consumes exactly the one int that Write emits, so the two must change together.
      var intfield = reader.ReadInt();
      return new ScalarExample(intfield);
    }
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ScalarExample value)
    {
      writer.Write(value.Intfield);
    }
    
    //equality members
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The exact-type check makes an instance unequal to an object of a derived type even when
      // Intfield matches, which keeps Equals symmetric.
      if (obj.GetType() != GetType()) return false;
      return Equals((ScalarExample)obj);
    }
    public bool Equals(ScalarExample other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      // Two instances are equal exactly when their Intfield values match. For example, new
      // ScalarExample(3) equals another new ScalarExample(3).
      return Intfield.Equals(other.Intfield);
    }
    override public int GetHashCode()
    {
      unchecked
      {
        int __r = 0;
        // Starting from zero, 0*397 is 0 and 0 XOR h is h, so the hash is just Intfield's hash.
        // For example, Intfield 5 gives 5, which is consistent with Equals.
        __r = __r*397 ^ Intfield.GetHashCode();
        return __r;
      }
    }
    
  }
}
