/*
 * Defines a location marker that holds no data of its own and derives from
 * RdProjectModelItemLocation. With no fields, Write puts nothing on the stream, and Read builds a
 * fresh instance without consuming any input. Equality and hashing treat all instances of this
 * exact type as the same.
 */
#pragma warning disable 1591

namespace JetBrains.Rider.Model
{
  public class RdNameLocation : JetBrains.Rider.Model.RdProjectModelItemLocation
  {
    public RdNameLocation()
    {
    }
    
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdNameLocation> Read = (ctx, reader) =>
    {
      return new RdNameLocation();
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdNameLocation> Write = (ctx, writer, value) =>
    {
    };
    public override bool Equals(object obj)
    {
      if (object.ReferenceEquals(null, obj)) return false;
      if (object.ReferenceEquals(this, obj)) return true;
      // Compares exact runtime types, so an instance of a subclass is never equal to a plain
      // RdNameLocation, even though neither holds data.
      if (obj.GetType() != GetType()) return false;
      return Equals((RdNameLocation) obj);
    }
    
    public bool Equals(RdNameLocation other)
    {
      if (object.ReferenceEquals(null, other)) return false;
      // With no fields to compare, any non-null RdNameLocation counts as equal. The
      // ReferenceEquals test only short-circuits the result.
      return object.ReferenceEquals(this, other) || true;
    }
    
    public override int GetHashCode()
    {
      unchecked
      {
        // The hash is constant, which keeps it in line with Equals: equal instances must hash the
        // same, and all instances are equal.
        var hash = 0;
        return hash;
      }
    }    
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdNameLocation (");
      printer.Print(")");
    }
    
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter(); 
      Print(printer);
      return printer.ToString();
    }
  }
}
#pragma warning restore 1591
